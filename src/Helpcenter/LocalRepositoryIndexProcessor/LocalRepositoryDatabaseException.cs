using System;

namespace Telrevex.Helpcenter.LocalRepositoryIndexProcessor
{
	/// <summary>
	/// Thrown by RepositoryFolderSearch.GetPackagesFromFolder when the repository folder has no
	/// subfolders to search.
	/// </summary>
	public class LocalRepositoryDatabaseException:System.ApplicationException
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        public LocalRepositoryDatabaseException()
        {
        }

        /// <summary>
        /// Constructor with custom error message
        /// </summary>
        /// <param name="message">Custom error message</param>
        public LocalRepositoryDatabaseException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with custom error message and causing Exception
        /// </summary>
        /// <param name="message">Custom error message</param>
        /// <param name="cause">The Exception that this Exception encapsulates</param>
        public LocalRepositoryDatabaseException(string message, Exception cause): base(message, cause)
        {
        }
	}
}
