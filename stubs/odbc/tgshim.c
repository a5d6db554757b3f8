/* Stand-in for the SQL Server behind the data source tg: an ODBC driver that exports
 * SQLExecDirect alone. It rewrites the two T-SQL forms that SQLite rejects, then hands the
 * statement on to Debian's SQLite ODBC driver (libsqlite3odbc), which it is linked against and
 * which serves every other ODBC call:
 *   "select a, visited=0, b" -> "select a, 0 AS visited, b"  (alias = expression in a select list)
 *   "mapid = 6order by"      -> "mapid = 6 order by"          (a number run into a keyword) */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sql.h>

typedef SQLRETURN (*execdirect_fn)(SQLHSTMT, SQLCHAR *, SQLINTEGER);

static int isword(int c)
{
	return isalnum(c) || c == '_';
}

/* Puts a space between a number and a letter that follows it, outside quotes. */
static char *split_numbers(const char *in)
{
	char *out = malloc(2 * strlen(in) + 1), *o = out;
	int quoted = 0, number = 0;
	for (const char *p = in; *p; p++) {
		if (*p == '\'')
			quoted = !quoted;
		if (!quoted && number && isalpha((unsigned char)*p))
			*o++ = ' ';
		if (isdigit((unsigned char)*p))
			number = number || o == out || !isword((unsigned char)o[-1]);
		else if (*p != '.')
			number = 0;
		*o++ = *p;
	}
	*o = 0;
	return out;
}

/* Writes one select-list item, turning "name=expression" into "expression AS name". */
static char *put_item(char *o, const char *item, size_t len)
{
	const char *p = item, *end = item + len;
	while (p < end && isspace((unsigned char)*p))
		p++;
	const char *name = p;
	while (p < end && isword((unsigned char)*p))
		p++;
	const char *name_end = p;
	while (p < end && isspace((unsigned char)*p))
		p++;
	if (name_end > name && !isdigit((unsigned char)*name) && p < end && *p == '=' && p[1] != '=') {
		memcpy(o, p + 1, end - p - 1);
		o += end - p - 1;
		o += sprintf(o, " AS %.*s", (int)(name_end - name), name);
	} else {
		memcpy(o, item, len);
		o += len;
	}
	return o;
}

/* Rewrites the items of the select list between "select" and its "from". */
static char *rewrite_aliases(const char *in)
{
	char *out = malloc(4 * strlen(in) + 16), *o = out;
	const char *p = in;
	while (isspace((unsigned char)*p))
		p++;
	if (strncasecmp(p, "select", 6) != 0 || isword((unsigned char)p[6])) {
		strcpy(out, in);
		return out;
	}
	p += 6;
	memcpy(o, in, p - in);
	o += p - in;
	const char *item = p;
	int depth = 0, quoted = 0;
	for (; *p; p++) {
		if (*p == '\'')
			quoted = !quoted;
		if (quoted)
			continue;
		if (*p == '(')
			depth++;
		else if (*p == ')')
			depth--;
		else if (depth == 0 && *p == ',') {
			o = put_item(o, item, p - item);
			*o++ = ',';
			item = p + 1;
		} else if (depth == 0 && !isword((unsigned char)p[-1]) && strncasecmp(p, "from", 4) == 0
			   && !isword((unsigned char)p[4]))
			break;
	}
	o = put_item(o, item, p - item);
	strcpy(o, p);
	return out;
}

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT stmt, SQLCHAR *text, SQLINTEGER length)
{
	static execdirect_fn sqlite_execdirect;
	if (!sqlite_execdirect)
		sqlite_execdirect = (execdirect_fn)dlsym(RTLD_NEXT, "SQLExecDirect");
	char *given = length == SQL_NTS ? strdup((char *)text) : strndup((char *)text, length);
	char *spaced = split_numbers(given);
	char *sql = rewrite_aliases(spaced);
	SQLRETURN ret = sqlite_execdirect(stmt, (SQLCHAR *)sql, SQL_NTS);
	free(given);
	free(spaced);
	free(sql);
	return ret;
}
