/* Stands in for the kernel32.dll functions that KbdUtil imports, on a Linux host: the processor
 * comes from PROCESSOR_ARCHITECTURE and the user's language and country from LANG, as
 * "fr_CA.UTF-8". A nation's GEOID here is its two letters, (first << 8) | second.
 * Mono finds it only through LD_PRELOAD, which stubs/kbdutil sets. */
#include <ctype.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define GEOCLASS_NATION 16
#define GEO_RFC1766 6
#define GEOID_NOT_AVAILABLE 0xFFFFFFFFu
#define LANG_USER_DEFAULT 0x0400

/* As KbdUtil.SYSTEM_INFO declares it: a union of dwOemId and wProcessorArchitecture, then nine uints. */
typedef struct
{
    uint16_t wProcessorArchitecture;
    uint16_t wReserved;
    uint32_t dwPageSize;
    uint32_t lpMinimumApplicationAddress;
    uint32_t lpMaximumApplicationAddress;
    uint32_t dwActiveProcessorMask;
    uint32_t dwNumberOfProcessors;
    uint32_t dwProcessorType;
    uint32_t dwAllocationGranularity;
    uint32_t dwProcessorLevel;
    uint32_t dwProcessorRevision;
} SYSTEM_INFO;

void GetSystemInfo(SYSTEM_INFO *info)
{
    const char *arch = getenv("PROCESSOR_ARCHITECTURE");

    memset(info, 0, sizeof(*info));
    if (arch == NULL)
        arch = "";
    if (strcasecmp(arch, "AMD64") == 0)
        info->wProcessorArchitecture = 9;
    else if (strcasecmp(arch, "ARM64") == 0)
        info->wProcessorArchitecture = 12;
    else if (strcasecmp(arch, "IA64") == 0)
        info->wProcessorArchitecture = 6;
    info->dwPageSize = (uint32_t)sysconf(_SC_PAGESIZE);
    info->dwNumberOfProcessors = (uint32_t)sysconf(_SC_NPROCESSORS_ONLN);
}

/* The country of LANG, in two letters, or NULL when LANG names none. */
static const char *LangCountry(void)
{
    const char *lang = getenv("LANG");
    const char *sep = lang ? strchr(lang, '_') : NULL;

    if (sep == NULL || !isalpha((unsigned char)sep[1]) || !isalpha((unsigned char)sep[2]))
        return NULL;
    return sep + 1;
}

uint32_t GetUserGeoID(uint32_t geoClass)
{
    const char *country = LangCountry();

    if (geoClass != GEOCLASS_NATION || country == NULL)
        return GEOID_NOT_AVAILABLE;
    return ((uint32_t)toupper((unsigned char)country[0]) << 8) | (uint32_t)toupper((unsigned char)country[1]);
}

/* For the user's nation and GEO_RFC1766, writes "<language>-<country>" from LANG in UTF-16 and
 * returns its length with the terminating zero; 0 for any other id or type, or a short buffer. */
int GetGeoInfoW(uint32_t location, uint32_t geoType, uint16_t *geoData, int dataLength, uint16_t langId)
{
    const char *lang = getenv("LANG");
    const char *country = LangCountry();
    int langLength, i;
    (void)langId;

    if (geoType != GEO_RFC1766 || country == NULL || location != GetUserGeoID(GEOCLASS_NATION))
        return 0;
    langLength = (int)(country - 1 - lang);
    if (dataLength < langLength + 4)
        return 0;
    for (i = 0; i < langLength; i++)
        geoData[i] = (uint16_t)lang[i];
    geoData[i++] = '-';
    geoData[i++] = (uint16_t)country[0];
    geoData[i++] = (uint16_t)country[1];
    geoData[i++] = 0;
    return i;
}

uint16_t GetUserDefaultLangID(void)
{
    return LANG_USER_DEFAULT;
}
