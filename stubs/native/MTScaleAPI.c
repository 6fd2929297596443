/*
 * Stand-in for the label scale's native API (MTScaleAPI.dll): no scale is driven. It has the three
 * functions MTScale calls. ExecuteTaskInFile reads the task file, follows its DataFile to the
 * device list, each scale's DataFile to its command file and each command's DataFile to its data
 * file, and writes the task result: Complete, or Error naming the file that is missing or
 * unreadable. QueryTask hands back the result of a task run in this process, and Free releases it.
 * Paths arrive Windows-style (backslashes, any letter case) and are found on this file system.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct Task {
    char *id;
    char *result;
    struct Task *next;
} Task;

static Task *tasks = NULL;

/* Finds a path whose components may differ in case from the files on disk; a missing last
 * component keeps its given name. The caller frees the result. */
static char *find_path(const char *windows_path)
{
    char *path = strdup(windows_path);
    for (char *c = path; *c; c++)
        if (*c == '\\') *c = '/';
    char *found = calloc(strlen(path) + 2, 1);
    char *rest = path;
    if (*rest == '/') { strcpy(found, "/"); rest++; }
    for (char *part = strtok(rest, "/"); part; part = strtok(NULL, "/")) {
        const char *dir = *found ? found : ".";
        char *name = part;
        DIR *d = opendir(dir);
        if (d) {
            struct dirent *e;
            while ((e = readdir(d)) != NULL)
                if (strcmp(e->d_name, part) == 0) break;
            if (e == NULL) {
                rewinddir(d);
                while ((e = readdir(d)) != NULL)
                    if (strcasecmp(e->d_name, part) == 0) { name = e->d_name; break; }
            }
            if (*found && found[strlen(found) - 1] != '/') strcat(found, "/");
            strcat(found, name);
            closedir(d);
        } else {
            if (*found && found[strlen(found) - 1] != '/') strcat(found, "/");
            strcat(found, part);
        }
    }
    free(path);
    return found;
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    if (size < 0) { fclose(f); return NULL; }
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size_t got = fread(text, 1, size, f);
    fclose(f);
    text[got] = '\0';
    return text;
}

/* The text of the first <tag>…</tag> between from and end, or NULL. The caller frees it. */
static char *element(const char *from, const char *end, const char *tag)
{
    char open[64], close[64];
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    const char *s = strstr(from, open);
    if (!s || (end && s >= end)) return NULL;
    s += strlen(open);
    const char *e = strstr(s, close);
    if (!e || (end && e > end)) return NULL;
    while (s < e && isspace((unsigned char)*s)) s++;
    while (e > s && isspace((unsigned char)e[-1])) e--;
    return strndup(s, e - s);
}

/* The folder of a file path, with its trailing slash. */
static char *folder_of(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash ? strndup(path, slash - path + 1) : strdup("");
}

static char *join(const char *dir, const char *name)
{
    char *windows = malloc(strlen(dir) + strlen(name) + 1);
    strcpy(windows, dir);
    strcat(windows, name);
    char *path = find_path(windows);
    free(windows);
    return path;
}

static void set_error(char *error, size_t size, const char *what, const char *name)
{
    if (!*error) snprintf(error, size, "%s: %s", what, name);
}

/* Reads each <block>'s DataFile in text and checks the file it names; data files (no block)
 * only have to be readable. */
static void follow(const char *dir, const char *name, int depth, char *error, size_t size)
{
    static const char *blocks[] = { "MTTask", "Scale", "Command" };
    char *path = join(dir, name);
    char *text = read_file(path);
    free(path);
    if (!text) { set_error(error, size, "Cannot read file", name); return; }
    if (depth < 3) {
        const char *at = text;
        char open[32], close[32];
        snprintf(open, sizeof open, "<%s>", blocks[depth]);
        snprintf(close, sizeof close, "</%s>", blocks[depth]);
        const char *start;
        int count = 0;
        while (!*error && (start = strstr(at, open)) != NULL) {
            const char *end = strstr(start, close);
            if (!end) break;
            count++;
            char *next = element(start, end, "DataFile");
            if (next) {
                follow(dir, next, depth + 1, error, size);
                free(next);
            } else {
                set_error(error, size, "No DataFile in", name);
            }
            at = end + strlen(close);
        }
        if (count == 0) set_error(error, size, "No entry in", name);
    }
    free(text);
}

static void escape_into(char *out, size_t size, const char *text)
{
    size_t n = 0;
    for (; *text && n + 7 < size; text++) {
        const char *rep = *text == '&' ? "&amp;" : *text == '<' ? "&lt;" : *text == '>' ? "&gt;" : NULL;
        if (rep) { strcpy(out + n, rep); n += strlen(rep); }
        else out[n++] = *text;
    }
    out[n] = '\0';
}

static char *make_result(const char *id, const char *error)
{
    char safe_id[512], safe_error[2048];
    escape_into(safe_id, sizeof safe_id, id);
    escape_into(safe_error, sizeof safe_error, error);
    char *xml = malloc(strlen(safe_id) + strlen(safe_error) + 200);
    if (*error)
        sprintf(xml, "<MTTaskResult><TaskID>%s</TaskID><TaskStatus>Error</TaskStatus><ErrorMessage>%s</ErrorMessage></MTTaskResult>",
                safe_id, safe_error);
    else
        sprintf(xml, "<MTTaskResult><TaskID>%s</TaskID><TaskStatus>Complete</TaskStatus></MTTaskResult>", safe_id);
    return xml;
}

static Task *find_task(const char *id)
{
    for (Task *t = tasks; t; t = t->next)
        if (strcmp(t->id, id) == 0) return t;
    return NULL;
}

int ExecuteTaskInFile(const char *task_id, const char *input_file, const char *output_file, int synch)
{
    (void)synch;
    char error[1024] = "";
    char *input = find_path(input_file);
    char *dir = folder_of(input);
    const char *slash = strrchr(input, '/');
    follow(dir, slash ? slash + 1 : input, 0, error, sizeof error);
    free(input);
    free(dir);

    char *result = make_result(task_id, error);
    Task *task = find_task(task_id);
    if (!task) {
        task = calloc(1, sizeof *task);
        task->id = strdup(task_id);
        task->next = tasks;
        tasks = task;
    } else {
        free(task->result);
    }
    task->result = result;

    char *output = find_path(output_file);
    FILE *f = fopen(output, "wb");
    free(output);
    if (!f) return 0;
    fputs("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", f);
    fputs(result, f);
    return fclose(f) == 0;
}

char *QueryTask(const char *input)
{
    char *id = strchr(input, '<') ? element(input, NULL, "TaskID") : NULL;
    if (!id) {
        const char *s = input, *e = input + strlen(input);
        while (s < e && isspace((unsigned char)*s)) s++;
        while (e > s && isspace((unsigned char)e[-1])) e--;
        id = strndup(s, e - s);
    }
    Task *task = find_task(id);
    char *answer;
    if (task) {
        answer = strdup(task->result);
    } else {
        char message[600];
        snprintf(message, sizeof message, "Unknown task %s", id);
        answer = make_result(id, message);
    }
    free(id);
    return answer;
}

void Free(void *p)
{
    free(p);
}
