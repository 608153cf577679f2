/*
 * Stand-in for the ID card reader and its native driver (termb.dll), which this machine lacks:
 * the reader on port n is the file COMn (n up to 1000) or USB<n-1000>, its content the card.
 */
#include <stdio.h>
#include <string.h>
#include <iconv.h>

static FILE *reader = NULL;

int InitComm(int port)
{
    char name[32];
    if (port <= 0)
    {
        return 0;
    }
    snprintf(name, sizeof name, port <= 1000 ? "COM%d" : "USB%d", port <= 1000 ? port : port - 1000);
    reader = fopen(name, "rb");
    return reader != NULL;
}

int Authenticate(void)
{
    if (reader == NULL || fseek(reader, 0, SEEK_END) != 0)
    {
        return 0;
    }
    return ftell(reader) > 0;
}

int Read_Content(int active)
{
    static const int widths[9] = { 15, 1, 2, 8, 35, 18, 15, 8, 8 };
    char lines[10][512] = { { 0 } };
    char text[256];
    int count = 0;
    int offset = 0;
    rewind(reader);
    while (count < 10 && fgets(lines[count], sizeof lines[count], reader) != NULL)
    {
        lines[count][strcspn(lines[count], "\r\n")] = '\0';
        count++;
    }
    if (count < 9)
    {
        return 0;
    }
    for (int i = 0; i < 256; i += 2)
    {
        text[i] = 0;
        text[i + 1] = ' ';
    }
    iconv_t utf16 = iconv_open("UTF-16BE", "UTF-8");
    for (int i = 0; i < 9; i++)
    {
        char *in = lines[i];
        char *out = text + offset * 2;
        size_t inleft = strlen(in);
        size_t outleft = widths[i] * 2;
        iconv(utf16, &in, &inleft, &out, &outleft);
        offset += widths[i];
    }
    iconv_close(utf16);
    FILE *wz = fopen("wz.txt", "wb");
    fwrite(text, 1, sizeof text, wz);
    fclose(wz);
    FILE *photo = count == 10 ? fopen(lines[9], "rb") : NULL;
    if (photo != NULL)
    {
        FILE *zp = fopen("ZP.bmp", "wb");
        char block[4096];
        size_t n;
        while ((n = fread(block, 1, sizeof block, photo)) > 0)
        {
            fwrite(block, 1, n, zp);
        }
        fclose(zp);
        fclose(photo);
    }
    return 1;
}

int CloseComm(void)
{
    if (reader != NULL)
    {
        fclose(reader);
        reader = NULL;
    }
    return 1;
}
