/*
 * A stand-in for Windows' mpr.dll, built into libmpr.so where Mono finds it for
 * DllImport("mpr.dll"). WNetGetConnection answers from this machine's mount table:
 * the remote name of a local name is the source of the mount at that point.
 */
#include <mntent.h>
#include <stdio.h>
#include <string.h>

#define NO_ERROR 0
#define ERROR_MORE_DATA 234
#define ERROR_NOT_CONNECTED 2250

/*
 * Copies the source of the mount at localName into remoteName, which holds *length
 * characters. A short buffer gives ERROR_MORE_DATA with the size needed in *length;
 * a name where nothing is mounted gives ERROR_NOT_CONNECTED. A later mount on the
 * same point hides an earlier one, so the last one read wins.
 */
unsigned int WNetGetConnection(const char *localName, char *remoteName, int *length)
{
	unsigned int result = ERROR_NOT_CONNECTED;
	int size = *length;
	struct mntent *entry;
	FILE *mounts = setmntent("/proc/mounts", "r");

	if (mounts == NULL)
		return ERROR_NOT_CONNECTED;
	while ((entry = getmntent(mounts)) != NULL) {
		int needed = (int)strlen(entry->mnt_fsname) + 1;

		if (strcmp(entry->mnt_dir, localName) != 0)
			continue;
		if (size < needed) {
			*length = needed;
			result = ERROR_MORE_DATA;
		} else {
			strcpy(remoteName, entry->mnt_fsname);
			result = NO_ERROR;
		}
	}
	endmntent(mounts);
	return result;
}
