/*
 * Stand-in for kernel32's private-profile calls (Windows is not here), as ReadWriteINI calls them.
 * Sections and keys match without case; '\' in the file path is read as '/'.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define LINE_MAX_LEN 4096

static void unix_path(const char *path, char *out, size_t size)
{
    size_t i;
    for (i = 0; path[i] && i + 1 < size; i++)
        out[i] = path[i] == '\\' ? '/' : path[i];
    out[i] = '\0';
}

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text))
        text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return text;
}

/* The section named by a "[name]" line, or NULL for any other line. */
static char *section_of(char *line)
{
    char *text = trim(line), *close;
    if (*text != '[' || (close = strchr(text, ']')) == NULL)
        return NULL;
    *close = '\0';
    return trim(text + 1);
}

/* Splits a "key=value" line; NULL when the line holds no '='. */
static char *key_of(char *line, char **value)
{
    char *equals = strchr(line, '=');
    if (equals == NULL)
        return NULL;
    *equals = '\0';
    *value = trim(equals + 1);
    return trim(line);
}

/* Copies the value of section/key, or the default, cut to size - 1 characters; returns the count copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *filePath)
{
    char path[LINE_MAX_LEN], line[LINE_MAX_LEN], *name, *value;
    const char *found = def ? def : "";
    int inSection = 0, count;
    FILE *file;

    if (buffer == NULL || size <= 0)
        return 0;
    unix_path(filePath, path, sizeof path);
    file = fopen(path, "r");
    while (file && fgets(line, sizeof line, file)) {
        char copy[LINE_MAX_LEN];
        strcpy(copy, line);
        if ((name = section_of(copy)) != NULL) {
            inSection = strcasecmp(name, section) == 0;
        } else if (inSection && (name = key_of(line, &value)) != NULL && strcasecmp(name, key) == 0) {
            found = value;
            break;
        }
    }
    count = (int)strlen(found);
    if (count > size - 1)
        count = size - 1;
    memcpy(buffer, found, count);
    buffer[count] = '\0';
    if (file)
        fclose(file);
    return count;
}

/* Sets section/key to value, adding the file, section or key when missing; a NULL value removes the key. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *filePath)
{
    char path[LINE_MAX_LEN], line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *name, *old;
    char *content = NULL;
    size_t length = 0;
    int inSection = 0, sectionSeen = 0, written = 0;
    FILE *in, *out;

    unix_path(filePath, path, sizeof path);
    out = open_memstream(&content, &length);
    if (out == NULL)
        return 0;
    in = fopen(path, "r");
    while (in && fgets(line, sizeof line, in)) {
        strcpy(copy, line);
        if ((name = section_of(copy)) != NULL) {
            if (inSection && !written && value) {
                fprintf(out, "%s=%s\n", key, value);
                written = 1;
            }
            inSection = strcasecmp(name, section) == 0;
            sectionSeen |= inSection;
        } else if (inSection && !written) {
            if ((name = key_of(copy, &old)) != NULL && strcasecmp(name, key) == 0) {
                if (value)
                    fprintf(out, "%s=%s\n", key, value);
                written = 1;
                continue;
            }
        }
        fputs(line, out);
        if (line[strlen(line) - 1] != '\n')
            fputc('\n', out);
    }
    if (in)
        fclose(in);
    if (!written && value) {
        if (!sectionSeen)
            fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, value);
    }
    fclose(out);

    out = fopen(path, "w");
    if (out == NULL) {
        free(content);
        return 0;
    }
    fwrite(content, 1, length, out);
    fclose(out);
    free(content);
    return 1;
}
