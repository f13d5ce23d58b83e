/*
 * Stand-in for the kernel32 INI functions on Linux (built into libkernel32.so).
 * GetPrivateProfileString and WritePrivateProfileString read and write a plain INI
 * file: [section] lines, key=value lines, ';' comments; names match without case.
 * A bare file name resolves in the folder named by WINDIR, else the current folder.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 4096
#define MAX_LINE 1024

static void resolve_path(const char *fileName, char *path, size_t size)
{
	const char *windir = getenv("WINDIR");

	if (strchr(fileName, '/') == NULL && strchr(fileName, '\\') == NULL && windir != NULL && *windir != '\0')
		snprintf(path, size, "%s/%s", windir, fileName);
	else
		snprintf(path, size, "%s", fileName);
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

/* The section name of a "[name]" line, trimmed, or NULL for any other line. */
static char *section_of(char *line)
{
	char *text = trim(line);
	char *close;

	if (*text != '[' || (close = strchr(text, ']')) == NULL)
		return NULL;
	*close = '\0';
	return trim(text + 1);
}

/* Splits a "key=value" line; NULL for a comment or a line without '='. */
static char *key_of(char *line, char **value)
{
	char *text = trim(line);
	char *equals = strchr(text, '=');

	if (*text == ';' || equals == NULL)
		return NULL;
	*equals = '\0';
	*value = trim(equals + 1);
	return trim(text);
}

static int copy_out(const char *value, char *returned, int size)
{
	int length = (int)strlen(value);

	if (size <= 0)
		return 0;
	if (length > size - 1)
		length = size - 1;
	memcpy(returned, value, length);
	returned[length] = '\0';
	return length;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
	char *returned, int size, const char *fileName)
{
	char path[4096], line[MAX_LINE], *name, *value;
	int inSection = 0;
	FILE *file;

	resolve_path(fileName, path, sizeof(path));
	file = fopen(path, "r");
	while (file != NULL && fgets(line, sizeof(line), file) != NULL)
	{
		char copy[MAX_LINE];

		strcpy(copy, line);
		if ((name = section_of(copy)) != NULL)
		{
			inSection = strcasecmp(name, section) == 0;
			continue;
		}
		if (inSection && (name = key_of(line, &value)) != NULL && strcasecmp(name, key) == 0)
		{
			size_t length = strlen(value);

			if (length >= 2 && (value[0] == '"' || value[0] == '\'') && value[length - 1] == value[0])
			{
				value[length - 1] = '\0';
				value++;
			}
			fclose(file);
			return copy_out(value, returned, size);
		}
	}
	if (file != NULL)
		fclose(file);
	strncpy(line, defaultValue != NULL ? defaultValue : "", sizeof(line) - 1);
	line[sizeof(line) - 1] = '\0';
	return copy_out(trim(line), returned, size);
}

/* Sets key to value in section (a NULL value deletes the key, a NULL key the section); returns 0 on failure. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *fileName)
{
	static char lines[MAX_LINES][MAX_LINE];
	char path[4096], copy[MAX_LINE], *name, *oldValue;
	int count = 0, i, start = -1, end, found = -1, insert;
	const char *newline = "\n";
	FILE *file;

	if (section == NULL)
		return 0;
	resolve_path(fileName, path, sizeof(path));
	file = fopen(path, "r");
	while (file != NULL && count < MAX_LINES && fgets(lines[count], MAX_LINE - 2, file) != NULL)
	{
		if (strstr(lines[count], "\r\n") != NULL)
			newline = "\r\n";
		count++;
	}
	if (file != NULL)
		fclose(file);
	if (count > 0 && strchr(lines[count - 1], '\n') == NULL)
		strcat(lines[count - 1], newline);

	/* The section runs from its header to the next header. */
	for (i = 0, end = count; i < count; i++)
	{
		strcpy(copy, lines[i]);
		if ((name = section_of(copy)) == NULL)
		{
			if (start >= 0 && found < 0 && key != NULL && (name = key_of(copy, &oldValue)) != NULL && strcasecmp(name, key) == 0)
				found = i;
			continue;
		}
		if (start >= 0)
		{
			end = i;
			break;
		}
		if (strcasecmp(name, section) == 0)
			start = i;
	}
	/* A new key goes after the last line of the section that is not blank. */
	for (insert = end; start >= 0 && insert > start + 1 && trim(strcpy(copy, lines[insert - 1]))[0] == '\0'; insert--)
		;

	file = fopen(path, "w");
	if (file == NULL)
		return 0;
	for (i = 0; i <= count; i++)
	{
		if (start >= 0 && found < 0 && key != NULL && value != NULL && i == insert)
			fprintf(file, "%s=%s%s", key, value, newline);
		if (i == count)
			break;
		if (start >= 0 && key == NULL && i >= start && i < end)
			continue;
		if (i == found)
		{
			if (value != NULL)
				fprintf(file, "%s=%s%s", key, value, newline);
			continue;
		}
		fputs(lines[i], file);
	}
	if (start < 0 && key != NULL && value != NULL)
		fprintf(file, "[%s]%s%s=%s%s", section, newline, key, value, newline);
	fclose(file);
	return 1;
}
