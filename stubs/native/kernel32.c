/*
 * Stand-in for the two INI functions of Windows' kernel32 that IniFiles calls, working on real
 * INI files: [section] lines, then key=value lines. Section and key names match without regard
 * to case; paths may hold backslashes.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 4096
#define LINE_SIZE 1024

/* The file being read or rewritten; one call at a time. */
static char lines[MAX_LINES][LINE_SIZE];

static char *unix_path(const char *path)
{
    char *p = strdup(path);
    for (char *c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) e--;
    *e = '\0';
    return s;
}

/* Reads the file's lines, without their line ends; returns the count, or -1 when it can't be read. */
static int read_lines(const char *path, char lines[][LINE_SIZE])
{
    char *p = unix_path(path);
    FILE *f = fopen(p, "r");
    free(p);
    if (!f) return -1;
    int n = 0;
    while (n < MAX_LINES && fgets(lines[n], LINE_SIZE, f)) {
        lines[n][strcspn(lines[n], "\r\n")] = '\0';
        n++;
    }
    fclose(f);
    return n;
}

/* Whether line is "[section]". */
static int is_section(const char *line, const char *section)
{
    char copy[LINE_SIZE];
    strcpy(copy, line);
    char *s = trim(copy);
    size_t len = strlen(s);
    if (len < 2 || s[0] != '[' || s[len - 1] != ']') return 0;
    s[len - 1] = '\0';
    return strcasecmp(trim(s + 1), section) == 0;
}

/* The value when line is "key=value", else NULL; value points into line. */
static char *value_of(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (!eq || line[0] == '[') return NULL;
    char name[LINE_SIZE];
    memcpy(name, line, eq - line);
    name[eq - line] = '\0';
    return strcasecmp(trim(name), key) == 0 ? trim(eq + 1) : NULL;
}

/* Index of the section's header line, or -1. */
static int find_section(char lines[][LINE_SIZE], int n, const char *section)
{
    for (int i = 0; i < n; i++)
        if (is_section(lines[i], section)) return i;
    return -1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size,
                            const char *path)
{
    const char *found = def ? def : "";
    int n = read_lines(path, lines);
    int start = n > 0 ? find_section(lines, n, section) : -1;
    if (start >= 0) {
        for (int i = start + 1; i < n && lines[i][0] != '['; i++) {
            char *v = value_of(lines[i], key);
            if (v) { found = v; break; }
        }
    }
    if (size <= 0) return 0;
    int len = (int)strlen(found);
    if (len > size - 1) len = size - 1;
    memcpy(ret, found, len);
    ret[len] = '\0';
    return len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    int n = read_lines(path, lines);
    if (n < 0) n = 0;
    int start = find_section(lines, n, section);
    char entry[LINE_SIZE];
    snprintf(entry, sizeof entry, "%s=%s", key, val ? val : "");
    if (start < 0) {
        if (n + 2 > MAX_LINES) return 0;
        snprintf(lines[n++], LINE_SIZE, "[%s]", section);
        strcpy(lines[n++], entry);
    } else {
        int i = start + 1, end = start + 1;
        for (; i < n && lines[i][0] != '['; i++) {
            char copy[LINE_SIZE];
            strcpy(copy, lines[i]);
            if (value_of(copy, key)) break;
            if (trim(copy)[0]) end = i + 1;
        }
        if (i < n && lines[i][0] != '[') {
            strcpy(lines[i], entry);
        } else {
            if (n + 1 > MAX_LINES) return 0;
            memmove(lines[end + 1], lines[end], (size_t)(n - end) * LINE_SIZE);
            strcpy(lines[end], entry);
            n++;
        }
    }
    char *p = unix_path(path);
    FILE *f = fopen(p, "w");
    free(p);
    if (!f) return 0;
    for (int i = 0; i < n; i++)
        fprintf(f, "%s\r\n", lines[i]);
    return fclose(f) == 0;
}
