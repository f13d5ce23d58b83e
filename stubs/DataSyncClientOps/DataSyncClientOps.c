/*
 * Stand-in for DataSyncClientOps.dll, the maker's native DataSync client engine (built into
 * libDataSyncClientOps.so with the INI functions of ../win32/kernel32.c). It reads Interact.ini
 * ([Interact] Site, SQLPath, SQLDBName, SQLLogin, Appdir), builds the OLE DB connection string
 * from it, keeps the status code, the status and error messages and the log file
 * (Appdir/Logs/DataSyncClient.log), and does a plain sync on a thread of its own:
 *   RunSyncOut writes this site's outgoing file, <site>_<generation>.out, into the emptied sync
 *   folder and counts a generation; RunSyncIn reads the server's svr_result.txt (the result code,
 *   then the names of the files the server took) and says what was applied.
 */
#include <dirent.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
	char *returned, int size, const char *fileName);

static char site[12], sqlPath[256], sqlDbName[256], sqlLogin[256], appDir[1024], logPath[1100];
static char statusMessage[400], errorMessage[400], syncFolder[1024];
static int statusCode, lastSyncResult, lastSyncGeneration, serverResult, statusMessageCounter;
static volatile int running, stopRequested;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void copy_text(char *buffer, int size, const char *text)
{
	if (buffer == NULL || size <= 0)
		return;
	strncpy(buffer, text, size - 1);
	buffer[size - 1] = '\0';
}

void WriteLog(const char *text)
{
	char stamp[32];
	time_t now = time(NULL);
	FILE *file = logPath[0] != '\0' ? fopen(logPath, "a") : NULL;

	if (file == NULL)
		return;
	strftime(stamp, sizeof(stamp), "%Y-%m-%d %H:%M:%S", localtime(&now));
	fprintf(file, "%s  %s\n", stamp, text);
	fclose(file);
}

static void set_status(int code, const char *error, const char *format, ...)
{
	va_list args;

	pthread_mutex_lock(&lock);
	statusCode = code;
	copy_text(errorMessage, sizeof(errorMessage), error);
	va_start(args, format);
	vsnprintf(statusMessage, sizeof(statusMessage), format, args);
	va_end(args);
	statusMessageCounter++;
	pthread_mutex_unlock(&lock);
	WriteLog(error[0] != '\0' ? error : statusMessage);
}

/* "Provider=SQLOLEDB;Data Source=...;Initial Catalog=...;" and the login: "user,password", or "[Windows]". */
static int build_connection_string(const char *iniFile, char *buffer, int size)
{
	char path[256], name[256], login[256], user[256], *comma;
	char text[1024];

	GetPrivateProfileString("Interact", "SQLPath", "", path, sizeof(path), iniFile);
	GetPrivateProfileString("Interact", "SQLDBName", "", name, sizeof(name), iniFile);
	GetPrivateProfileString("Interact", "SQLLogin", "", login, sizeof(login), iniFile);
	if (name[0] == '\0')
	{
		copy_text(buffer, size, "");
		return -1;
	}
	if (strcmp(login, "[Windows]") == 0)
	{
		snprintf(text, sizeof(text), "Provider=SQLOLEDB;Data Source=%s;Initial Catalog=%s;Integrated Security=SSPI;", path, name);
	}
	else
	{
		comma = strchr(login, ',');
		if (comma != NULL)
		{
			*comma = '\0';
			strcpy(user, login);
			memmove(login, comma + 1, strlen(comma + 1) + 1);
			if ((comma = strchr(login, ',')) != NULL)
				*comma = '\0';
		}
		else
		{
			strcpy(user, "Interact");
		}
		snprintf(text, sizeof(text), "Provider=SQLOLEDB;Data Source=%s;Initial Catalog=%s;User ID=%s;Password=%s;", path, name, user, login);
	}
	copy_text(buffer, size, text);
	return (int)strlen(text) < size ? 0 : -2;
}

static char iniPath[1024];

int InitializeCOM(void)
{
	return 0;
}

void InitializeSync(const char *iniFile, int allowListenerMode)
{
	char logs[1100];

	copy_text(iniPath, sizeof(iniPath), iniFile);
	GetPrivateProfileString("Interact", "Site", "", site, sizeof(site), iniFile);
	GetPrivateProfileString("Interact", "SQLPath", "", sqlPath, sizeof(sqlPath), iniFile);
	GetPrivateProfileString("Interact", "SQLDBName", "", sqlDbName, sizeof(sqlDbName), iniFile);
	GetPrivateProfileString("Interact", "SQLLogin", "", sqlLogin, sizeof(sqlLogin), iniFile);
	GetPrivateProfileString("Interact", "Appdir", "", appDir, sizeof(appDir), iniFile);
	snprintf(logs, sizeof(logs), "%s%sLogs", appDir, appDir[0] != '\0' ? "/" : "");
	mkdir(logs, 0777);
	snprintf(logPath, sizeof(logPath), "%s/DataSyncClient.log", logs);

	if (site[0] == '\0')
		set_status(-1, "No site code is set in Interact.ini ([Interact] Site).", "");
	else if (sqlDbName[0] == '\0')
		set_status(-1, "No database is set in Interact.ini ([Interact] SQLDBName).", "");
	else
		set_status(0, "", "DataSync client ready for site %s.", site);
}

void ShutdownDataSync(void)
{
	stopRequested = 1;
	WriteLog("DataSync client shut down.");
}

void GetSiteCode(char *buffer)
{
	copy_text(buffer, 12, site);
}

int GetDatabaseConnectionInfo2(char *buffer, int size)
{
	if (iniPath[0] == '\0')
	{
		copy_text(buffer, size, "");
		return -1;
	}
	return build_connection_string(iniPath, buffer, size);
}

int LoadIniGetDatabaseConnectionInfo(const char *iniFile, char *buffer, int size)
{
	return build_connection_string(iniFile, buffer, size);
}

/* Deletes the files of the sync folder; returns -1 when it can't be read. */
static int empty_folder(const char *folder)
{
	char path[2048];
	struct dirent *entry;
	DIR *dir = opendir(folder);

	if (dir == NULL)
		return -1;
	while ((entry = readdir(dir)) != NULL)
	{
		snprintf(path, sizeof(path), "%s/%s", folder, entry->d_name);
		if (entry->d_name[0] != '.')
			unlink(path);
	}
	closedir(dir);
	return 0;
}

static void *sync_out(void *unused)
{
	char path[2048];
	time_t now = time(NULL);
	FILE *file;
	int generation = lastSyncGeneration + 1;

	snprintf(path, sizeof(path), "%s/%s_%d.out", syncFolder, site, generation);
	if (empty_folder(syncFolder) != 0 || (file = fopen(path, "w")) == NULL)
	{
		lastSyncResult = -1;
		set_status(-2, "Cannot write the sync folder.", "");
	}
	else if (stopRequested)
	{
		fclose(file);
		unlink(path);
		lastSyncResult = 0;
		set_status(0, "", "Sync out stopped by user.");
	}
	else
	{
		fprintf(file, "Site=%s\nGeneration=%d\nDatabase=%s\nCreated=%ld\n", site, generation, sqlDbName, (long)now);
		fclose(file);
		lastSyncGeneration = generation;
		lastSyncResult = 1;
		set_status(0, "", "Sync out generation %d written for site %s.", generation, site);
	}
	running = 0;
	return NULL;
}

static void *sync_in(void *unused)
{
	char path[2048], line[512], applied[300] = "";
	int count = 0, code = 0;
	FILE *file;

	snprintf(path, sizeof(path), "%s/svr_result.txt", syncFolder);
	file = fopen(path, "r");
	if (file == NULL || fgets(line, sizeof(line), file) == NULL)
	{
		lastSyncResult = -1;
		set_status(-3, "The server's result is missing from the sync data.", "");
	}
	else
	{
		sscanf(line, "%d", &code);
		while (!stopRequested && fgets(line, sizeof(line), file) != NULL)
		{
			line[strcspn(line, "\r\n")] = '\0';
			if (line[0] == '\0')
				continue;
			count++;
			if (strlen(applied) + strlen(line) + 3 < sizeof(applied))
			{
				strcat(applied, count > 1 ? ", " : "");
				strcat(applied, line);
			}
		}
		lastSyncResult = code;
		if (stopRequested)
			set_status(0, "", "Sync in stopped by user after %d file(s).", count);
		else
			set_status(0, "", "Sync in applied %d file(s) the server took: %s", count, applied);
	}
	if (file != NULL)
		fclose(file);
	running = 0;
	return NULL;
}

static void start(const char *folder, void *(*work)(void *), const char *what)
{
	pthread_t thread;

	if (running)
		return;
	copy_text(syncFolder, sizeof(syncFolder), folder);
	running = 1;
	stopRequested = 0;
	set_status(statusCode < 0 ? 0 : statusCode, "", "%s running.", what);
	if (pthread_create(&thread, NULL, work, NULL) != 0)
	{
		running = 0;
		set_status(-4, "Cannot start the sync.", "");
		return;
	}
	pthread_detach(thread);
}

void RunSyncOut(const char *folder)
{
	start(folder, sync_out, "Sync out");
}

void RunSyncIn(const char *folder)
{
	start(folder, sync_in, "Sync in");
}

void StopSync(void)
{
	stopRequested = 1;
}

int IsSyncRunning(void)
{
	return running;
}

void SetServerResult(int result)
{
	serverResult = result;
}

/* A server error code as an error message. */
void SetResultMessage(int code)
{
	char text[200];

	if (code == -1)
		snprintf(text, sizeof(text), "The server could not open the sync data (error %d).", code);
	else if (code == -2)
		snprintf(text, sizeof(text), "The server received no sync data (error %d).", code);
	else
		snprintf(text, sizeof(text), "The server returned error code %d.", code);
	set_status(code, text, "");
}

int IsAdditionalSyncNeeded(void)
{
	return 0;
}

int GetStatusCode(void)
{
	return statusCode;
}

int GetLastSyncResult(void)
{
	return lastSyncResult;
}

int GetLastSyncGeneration(void)
{
	return lastSyncGeneration;
}

int GetStatusMessageCounter(void)
{
	return statusMessageCounter;
}

void GetErrorMessage(char *buffer, int size)
{
	pthread_mutex_lock(&lock);
	copy_text(buffer, size, errorMessage);
	pthread_mutex_unlock(&lock);
}

void GetStatusMessage(char *buffer, int size)
{
	pthread_mutex_lock(&lock);
	copy_text(buffer, size, statusMessage);
	pthread_mutex_unlock(&lock);
}

void GetLogFilePath(char *buffer, int size)
{
	copy_text(buffer, size, logPath);
}

/* The plain sync keeps no server or site GUIDs. */
void GetSyncServerGuidString(char *buffer)
{
	copy_text(buffer, 40, "");
}

void GetSyncSiteGuidString(char *buffer)
{
	copy_text(buffer, 40, "");
}
