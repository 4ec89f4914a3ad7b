/* Stand-in for Windows' iphlpapi.dll: interfaces from /sys/class/net or IPHLPAPI_SYSFS. */
#include <glob.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Reads the first word of dir/file; tells whether it opens (folders do). */
static int readFile(const char *dir, const char *file, char *text)
{
    char path[4200];
    snprintf(path, sizeof path, "%s/%s", dir, file);
    FILE *f = fopen(path, "r");
    *text = 0;
    if (f)
    {
        fscanf(f, "%95s", text);
        fclose(f);
    }
    return f != NULL;
}

unsigned int GetIfTable2(void **table)
{
    const char *states[] = { "up", "down", "testing", "unknown", "dormant", "notpresent", "lowerlayerdown" };
    char text[4200];
    glob_t entries;
    snprintf(text, sizeof text, "%s/*", getenv("IPHLPAPI_SYSFS") ? getenv("IPHLPAPI_SYSFS") : "/sys/class/net");
    int n = glob(text, 0, NULL, &entries) ? 0 : entries.gl_pathc;
    unsigned char *t = calloc(1, 8 + 1352 * n);
    *(int *)t = n;
    for (int i = 0; i < n; i++)
    {
        unsigned char *row = t + 8 + 1352 * i;
        char *dir = entries.gl_pathv[i];
        readFile(dir, "address", text);
        unsigned int length = *(unsigned int *)(row + 1056) = (strlen(text) + 1) / 3;
        for (unsigned int k = 0; k < length; k++)
            row[1060 + k] = row[1092 + k] = strtoul(text + 3 * k, NULL, 16);
        readFile(dir, "type", text);
        *(unsigned int *)(row + 1128) = atoi(text) == 1 ? 6 : atoi(text) == 772 ? 24 : 131;
        row[1152] = readFile(dir, "device", text);
        readFile(dir, "operstate", text);
        for (int s = 0; s < 7; s++)
            if (!strcmp(text, states[s]))
                *(unsigned int *)(row + 1156) = s + 1;
    }
    globfree(&entries);
    *table = t;
    return 0;
}

unsigned int GetIfTable2Ex(unsigned int level, void **table) { return level > 2 ? 87 : GetIfTable2(table); }

void FreeMibTable(void *table) { free(table); }
