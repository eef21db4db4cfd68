/* Stand-in for the native GetMACAddress plug-in: the hardware address of this machine's first network
   interface other than loopback, read from /sys/class/net, packed first byte highest; 0 when there is none. */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

unsigned long long GetPrimaryMACAddress(void) {
	struct dirent **interfaces;
	unsigned long long mac = 0;
	int count = scandir("/sys/class/net", &interfaces, NULL, alphasort);
	int found = 0;
	for (int i = 0; i < count; i++) {
		char path[512];
		unsigned int bytes[6];
		FILE *file;
		snprintf(path, sizeof path, "/sys/class/net/%s/address", interfaces[i]->d_name);
		if (!found && interfaces[i]->d_name[0] != '.' && strcmp(interfaces[i]->d_name, "lo") != 0
				&& (file = fopen(path, "r")) != NULL) {
			if (fscanf(file, "%x:%x:%x:%x:%x:%x", &bytes[0], &bytes[1], &bytes[2], &bytes[3], &bytes[4], &bytes[5]) == 6) {
				for (int b = 0; b < 6; b++)
					mac = (mac << 8) | (bytes[b] & 0xFF);
				found = 1;
			}
			fclose(file);
		}
		free(interfaces[i]);
	}
	if (count >= 0)
		free(interfaces);
	return mac;
}
