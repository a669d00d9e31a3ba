/*
 * Stand-in for Windows' Crypt32.dll, which does not exist here: the program's config maps
 * Crypt32.dll to this library. Its CryptUnprotectData hands the stored bytes back unchanged, so
 * the registry's ProxyUserPassword holds the UTF-16 bytes of the password. The output block comes
 * from malloc, and the caller frees it (Marshal.FreeHGlobal is free under Mono).
 */
#include <stdlib.h>
#include <string.h>

typedef struct
{
    int cbData;
    unsigned char *pbData;
} DATA_BLOB;

int CryptUnprotectData(DATA_BLOB *pDataIn, const void *szDataDescr, DATA_BLOB *pOptionalEntropy,
                       void *pvReserved, void *pPromptStruct, int dwFlags, DATA_BLOB *pDataOut)
{
    pDataOut->pbData = malloc(pDataIn->cbData);
    if (pDataOut->pbData == NULL)
        return 0;
    memcpy(pDataOut->pbData, pDataIn->pbData, pDataIn->cbData);
    pDataOut->cbData = pDataIn->cbData;
    return 1;
}
