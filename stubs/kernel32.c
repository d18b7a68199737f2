/*
 * Stand-in for kernel32.dll's GetPrivateProfileString, which Mono does not have.
 * Built to libkernel32.so beside RsnKChk.exe; RsnKChk.exe.config maps kernel32.dll to it.
 * Strings are UTF-8, as Mono passes CharSet.Auto strings.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <stdlib.h>
#include <strings.h>

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = '\0';
	return s;
}

int GetPrivateProfileString(const char *app, const char *key, const char *def,
	char *ret, int size, const char *file)
{
	char path[4096], line[4096], *s, *eq, *e;
	const char *value = def ? def : "";
	const char *dir = getenv("WINDIR");
	int in = 0, len;
	FILE *fp;

	/* 名前だけの場合は Windows ディレクトリ(WINDIR)から探す */
	if (strchr(file, '/') == NULL && dir != NULL)
		snprintf(path, sizeof(path), "%s/%s", dir, file);
	else
		snprintf(path, sizeof(path), "%s", file);

	fp = fopen(path, "r");
	while (fp != NULL && fgets(line, sizeof(line), fp) != NULL) {
		s = trim(line);
		if (*s == '[') {
			e = strchr(s, ']');
			if (e != NULL)
				*e = '\0';
			in = strcasecmp(trim(s + 1), app) == 0;
		} else if (in && (eq = strchr(s, '=')) != NULL) {
			*eq = '\0';
			if (strcasecmp(trim(s), key) == 0) {
				value = trim(eq + 1);
				break;
			}
		}
	}

	len = (int)strlen(value);
	if (len > size - 1)
		len = size - 1;
	memcpy(ret, value, len);
	ret[len] = '\0';
	if (fp != NULL)
		fclose(fp);
	return len;
}
