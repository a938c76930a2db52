/* Replacement for Windows' kernel32 under Mono (built as libkernel32.so beside CallTpmBat.exe):
   GetPrivateProfileString only, with the UTF-16 strings that Program's DllImport passes.
   iniparser reads the ini file (names case-insensitive, values trimmed); iconv converts. */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <uchar.h>
#include <iniparser/iniparser.h>

static size_t convert(const char *to, const char *from, char *in, size_t inBytes, char *out, size_t outBytes)
{
    char *start = out;
    iconv_t cd = iconv_open(to, from);
    iconv(cd, &in, &inBytes, &out, &outBytes);
    iconv_close(cd);
    return out - start;
}

static char *utf8(const char16_t *text)
{
    size_t n = 0;
    while (text[n])
        n++;
    char *out = calloc(4 * n + 1, 1);
    convert("UTF-8", "UTF-16LE", (char *)text, 2 * n, out, 4 * n);
    return out;
}

int GetPrivateProfileString(const char16_t *section, const char16_t *key, const char16_t *def,
                            char16_t *retStr, int bufferSize, const char16_t *filePath)
{
    char *file = utf8(filePath), *sectionName = utf8(section), *keyName = utf8(key), *defValue = utf8(def);
    char *entry = malloc(strlen(sectionName) + strlen(keyName) + 2);
    sprintf(entry, "%s:%s", sectionName, keyName);
    dictionary *ini = iniparser_load(file);
    const char *value = iniparser_getstring(ini, entry, defValue);
    int copied = convert("UTF-16LE", "UTF-8", (char *)value, strlen(value), (char *)retStr, 2 * (bufferSize - 1)) / 2;
    retStr[copied] = 0;
    if (ini)
        iniparser_freedict(ini);
    free(file); free(sectionName); free(keyName); free(defValue); free(entry);
    return copied;
}
