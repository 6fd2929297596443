/*
 * Shared by the cashier client stand-ins (CashClient32.c, LianFuTongClient.c): the request is
 * UTF-8 XML in a byte array with no terminating NUL, read up to </data>; the answer is a
 * NUL-terminated <data>…</data> in the caller's 2048-byte buffer.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ANSWER_SIZE 2048
#define MAX_ORDERS 1024
#define MAX_LOGINS 64
#define FIELD_SIZE 128

/* The request up to and including </data>; the caller frees it. */
static char *request_text(const unsigned char *in)
{
    static const char end[] = "</data>";
    size_t n = 0;
    while (n < 65536 && memcmp(in + n, end, sizeof end - 1) != 0) n++;
    return strndup((const char *)in, n + sizeof end - 1);
}

/* The text of <tag>…</tag> in xml, cut to FIELD_SIZE - 1; "" when absent or empty. */
static void field(const char *xml, const char *tag, char *out)
{
    char open[64], close[64];
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    out[0] = '\0';
    const char *s = strstr(xml, open);
    if (!s) return;
    s += strlen(open);
    const char *e = strstr(s, close);
    if (!e) return;
    size_t len = (size_t)(e - s) < FIELD_SIZE - 1 ? (size_t)(e - s) : FIELD_SIZE - 1;
    memcpy(out, s, len);
    out[len] = '\0';
}

static int answer(unsigned char *out, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf((char *)out, ANSWER_SIZE, format, args);
    va_end(args);
    return 1;
}

static int refuse(unsigned char *out, const char *code, const char *message)
{
    answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>F</return_code>"
                "<err_code>%s</err_code><err_msg>%s</err_msg></data>", code, message);
    return 0;
}

/* An amount in fen from its text; -1 when it is not a whole positive number. */
static long amount_of(const char *text)
{
    char *end;
    long value = strtol(text, &end, 10);
    return *text && !*end && value > 0 ? value : -1;
}
