/* Stand-in for the Windows print spooler and a receipt printer: the winspool.drv entry points
 * that NativeMethods declares. A job's bytes are appended unchanged to NAME.prn, NAME being what
 * follows the last backslash of the printer path, in the folder PRINTER_SPOOL_DIR names (the
 * working directory when it is unset).
 * Build: gcc -shared -fPIC -o stubs/libwinspool.drv.so stubs/winspool.c */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INVALID_PRINTER_NAME 1801

typedef struct {
    char *pDocName;
    char *pOutputFile;
    char *pDataType;
} DOC_INFO_1;

typedef struct {
    char path[4096];
    FILE *job;
} Printer;

int OpenPrinterA(const char *name, Printer **handle, void *defaults)
{
    const char *slash = strrchr(name, '\\');
    const char *printer = slash ? slash + 1 : name;
    const char *dir = getenv("PRINTER_SPOOL_DIR");

    *handle = NULL;
    if (*printer == '\0') {
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    *handle = calloc(1, sizeof(Printer));
    snprintf((*handle)->path, sizeof((*handle)->path), "%s/%s.prn", dir ? dir : ".", printer);
    return 1;
}

int StartDocPrinterA(Printer *printer, int level, DOC_INFO_1 *info)
{
    printer->job = fopen(printer->path, "ab");
    return printer->job != NULL;
}

int StartPagePrinter(Printer *printer)
{
    return printer->job != NULL;
}

int WritePrinter(Printer *printer, const void *bytes, int count, int *written)
{
    *written = (int)fwrite(bytes, 1, count, printer->job);
    return *written == count;
}

int EndPagePrinter(Printer *printer)
{
    return fflush(printer->job) == 0;
}

int EndDocPrinter(Printer *printer)
{
    int closed = fclose(printer->job) == 0;
    printer->job = NULL;
    return closed;
}

int ClosePrinter(Printer *printer)
{
    free(printer);
    return 1;
}
