/*
 * Shared by the cashier client stand-ins (CashClient32.c, LianFuTongClient.c): the request is
 * UTF-8 XML in a byte array with no terminating NUL, read up to </data>; the answer is a
 * NUL-terminated <data>…</data> in the caller's 2048-byte buffer. Logins and the keys issued to
 * them are kept here for the process's life.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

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

static char keys[MAX_LOGINS][FIELD_SIZE];
static int key_count;

/* Checks a login's name and password and issues it a key, kept for the process's life: the
 * key, and the name with its hash for the answer; NULL (and an F answer) when refused. */
static const char *login(const unsigned char *in, unsigned char *out, const char *prefix, char *name, unsigned long *hash)
{
    char *xml = request_text(in), password[FIELD_SIZE];
    field(xml, "loginName", name);
    field(xml, "password", password);
    free(xml);
    if (!*name || !*password) { refuse(out, "1001", "用户名或密码不能为空"); return NULL; }
    if (key_count == MAX_LOGINS) { refuse(out, "1002", "登录过多"); return NULL; }
    *hash = 5381;
    for (const char *c = name; *c; c++) *hash = *hash * 33 + (unsigned char)*c;
    snprintf(keys[key_count], FIELD_SIZE, "%s%08lX%04d", prefix, *hash & 0xFFFFFFFF, key_count + 1);
    return keys[key_count++];
}

/* Parses the request and checks the key in its element tag; NULL (and an F answer) when that
 * key was not issued. The caller frees the request. */
static char *logged_in(const unsigned char *in, unsigned char *out, const char *tag, const char *code, const char *message)
{
    char *xml = request_text(in), key[FIELD_SIZE];
    field(xml, tag, key);
    for (int i = 0; i < key_count; i++)
        if (*key && strcmp(keys[i], key) == 0) return xml;
    free(xml);
    refuse(out, code, message);
    return NULL;
}

static void now_text(const char *format, char *out, size_t size)
{
    time_t now = time(NULL);
    strftime(out, size, format, localtime(&now));
}
