/*
 * Stand-in for the Steam client and its steam_api64 library, for running the library, its example
 * and its tests without Steam. It exports only the flat C functions that the PInvoke.Call classes
 * declare. Its state comes from the environment, read when each call comes:
 *   STEAM_STANDIN_USER      the signed-in account's persona name; unset, the client is not running
 *   STEAM_STANDIN_LANGUAGE  the game language; unset, "english"
 *   STEAM_STANDIN_LIBRARY   a folder; app N is installed when <library>/N exists, its install folder
 *   STEAM_STANDIN_IO_FAILURE  set, every call result completes with its I/O failure flag set
 *   SteamAppId              the running app
 * Callbacks, call results, pipes and counters are kept under one mutex: the library calls in from
 * its polling thread and from task threads.
 */
#include <pthread.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define OK 1
#define INVALID_PARAM 8
#define MAX_HANDLES 256

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Every interface version that the library asks for; a version's handle is its slot here. */
static const char *versions[] = {
    "SteamClient021", "SteamUser023", "SteamFriends017", "SteamUtils010", "SteamMatchMaking009",
    "SteamMatchMakingServers002", "STEAMUSERSTATS_INTERFACE_VERSION013", "STEAMAPPS_INTERFACE_VERSION008",
    "SteamNetworking006", "STEAMREMOTESTORAGE_INTERFACE_VERSION016", "STEAMSCREENSHOTS_INTERFACE_VERSION003",
    "SteamMatchGameSearch001", "STEAMHTTP_INTERFACE_VERSION003", "STEAMUGC_INTERFACE_VERSION020",
    "STEAMMUSIC_INTERFACE_VERSION001", "STEAMMUSICREMOTE_INTERFACE_VERSION001",
    "STEAMHTMLSURFACE_INTERFACE_VERSION_005", "STEAMINVENTORY_INTERFACE_V003", "STEAMVIDEO_INTERFACE_V007",
    "STEAMPARENTALSETTINGS_INTERFACE_VERSION001", "SteamInput006", "SteamParties002",
    "STEAMREMOTEPLAY_INTERFACE_VERSION002", "SteamNetworkingUtils004", "SteamNetworkingSockets012",
    "SteamNetworkingMessages002", "STEAMTIMELINE_INTERFACE_V004", "SteamController008",
};
#define VERSION_COUNT (sizeof versions / sizeof versions[0])

static bool pipe_open[MAX_HANDLES];
static int next_pipe = 2, next_user = 2, initialized;
static uint32_t ipc_calls, next_ticket;
static uint64_t next_call;

static const char *user(void) { return getenv("STEAM_STANDIN_USER"); }

static const char *app_id(void)
{
    const char *id = getenv("SteamAppId");
    return id ? id : "";
}

static void *interface(const char *version)
{
    for (size_t i = 0; version && i < VERSION_COUNT; i++)
        if (strcmp(version, versions[i]) == 0)
            return (void *)&versions[i];
    return NULL;
}

/* The install folder of app n into buf, or false when the app is not installed. */
static bool install_dir(const char *n, char *buf, size_t size)
{
    const char *library = getenv("STEAM_STANDIN_LIBRARY");
    struct stat st;
    if (!library || !*n)
        return false;
    snprintf(buf, size, "%s/%s", library, n);
    return stat(buf, &st) == 0 && S_ISDIR(st.st_mode);
}

/* ---- callbacks and call results ---- */

typedef struct { int32_t user; int32_t callback; void *param; int32_t size; } CallbackMsg;
typedef struct Node { struct Node *next; int id; uint64_t call; void *data; int size; } Node;
static Node *queue, *last_callback, *results;

static void push(Node **list, int id, uint64_t call, const void *data, int size)
{
    Node *node = calloc(1, sizeof *node);
    node->id = id, node->call = call, node->size = size;
    node->data = malloc(size);
    memcpy(node->data, data, size);
    while (*list)
        list = &(*list)->next;
    *list = node;
}

static void drop(Node *node)
{
    if (node)
        free(node->data);
    free(node);
}

/* ---- SteamAPI ---- */

int SteamAPI_GetHSteamUser(void) { return initialized ? 1 : 0; }
int SteamAPI_GetHSteamPipe(void) { return initialized ? 1 : 0; }
bool SteamAPI_IsSteamRunning(void) { return user() != NULL; }

int SteamInternal_SteamAPI_Init(const char *versions_wanted, char *err)
{
    (void)versions_wanted;
    if (!user()) {
        snprintf(err, 1024, "Steam is not running (stand-in: STEAM_STANDIN_USER is not set)");
        return 2;
    }
    err[0] = 0;
    pthread_mutex_lock(&lock);
    initialized = pipe_open[1] = true;
    pthread_mutex_unlock(&lock);
    return 0;
}

void *SteamInternal_CreateInterface(const char *version) { return interface(version); }
void *SteamInternal_FindOrCreateUserInterface(int user, const char *version) { (void)user; return interface(version); }
void *SteamInternal_FindOrCreateGameServerInterface(int user, const char *version) { (void)user; (void)version; return NULL; }

/* ---- ISteamClient ---- */

static int open_pipe(void)
{
    if (next_pipe >= MAX_HANDLES)
        return 0;
    pipe_open[next_pipe] = true;
    return next_pipe++;
}

static bool is_open(int pipe) { return pipe > 0 && pipe < MAX_HANDLES && pipe_open[pipe]; }

int SteamAPI_ISteamClient_CreateSteamPipe(void *self)
{
    (void)self;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    int pipe = open_pipe();
    pthread_mutex_unlock(&lock);
    return pipe;
}

bool SteamAPI_ISteamClient_BReleaseSteamPipe(void *self, int pipe)
{
    (void)self;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    bool was_open = is_open(pipe);
    if (was_open)
        pipe_open[pipe] = false;
    pthread_mutex_unlock(&lock);
    return was_open;
}

int SteamAPI_ISteamClient_ConnectToGlobalUser(void *self, int pipe)
{
    (void)self;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    int global_user = is_open(pipe) ? 1 : 0;
    pthread_mutex_unlock(&lock);
    return global_user;
}

int SteamAPI_ISteamClient_CreateLocalUser(void *self, int *pipe, int account_type)
{
    (void)self, (void)account_type;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    int new_user = 0;
    *pipe = open_pipe();
    if (*pipe)
        new_user = next_user++;
    pthread_mutex_unlock(&lock);
    return new_user;
}

/* No call asks which users are open, so releasing one only counts as a client call. */
void SteamAPI_ISteamClient_ReleaseUser(void *self, int pipe, int released)
{
    (void)self, (void)pipe, (void)released;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    pthread_mutex_unlock(&lock);
}

uint32_t SteamAPI_ISteamClient_GetIPCCallCount(void *self)
{
    (void)self;
    pthread_mutex_lock(&lock);
    uint32_t calls = ipc_calls;
    ipc_calls = 0;
    pthread_mutex_unlock(&lock);
    return calls;
}

bool SteamAPI_ISteamClient_BShutdownIfAllPipesClosed(void *self)
{
    (void)self;
    pthread_mutex_lock(&lock);
    ipc_calls++;
    bool none_open = true;
    for (int i = 0; i < MAX_HANDLES; i++)
        none_open = none_open && !pipe_open[i];
    pthread_mutex_unlock(&lock);
    return none_open;
}

static void *client_interface(int pipe, const char *version)
{
    pthread_mutex_lock(&lock);
    ipc_calls++;
    void *found = is_open(pipe) ? interface(version) : NULL;
    pthread_mutex_unlock(&lock);
    return found;
}

void *SteamAPI_ISteamClient_GetISteamUtils(void *self, int pipe, const char *version)
{
    (void)self;
    return client_interface(pipe, version);
}

#define USER_INTERFACE(name) \
    void *SteamAPI_ISteamClient_GetISteam##name(void *self, int user, int pipe, const char *version) \
    { (void)self, (void)user; return client_interface(pipe, version); }
USER_INTERFACE(User) USER_INTERFACE(GameServer) USER_INTERFACE(Friends) USER_INTERFACE(Matchmaking)
USER_INTERFACE(MatchmakingServers) USER_INTERFACE(GenericInterface) USER_INTERFACE(UserStats)
USER_INTERFACE(GameServerStats) USER_INTERFACE(Apps) USER_INTERFACE(Networking) USER_INTERFACE(RemoteStorage)
USER_INTERFACE(Screenshots) USER_INTERFACE(GameSearch) USER_INTERFACE(HTTP) USER_INTERFACE(Controller)
USER_INTERFACE(UGC) USER_INTERFACE(Music) USER_INTERFACE(MusicRemote) USER_INTERFACE(HTMLSurface)
USER_INTERFACE(Inventory) USER_INTERFACE(Video) USER_INTERFACE(ParentalSettings) USER_INTERFACE(Input)
USER_INTERFACE(Parties) USER_INTERFACE(RemotePlay)

/* ---- ISteamFriends and ISteamApps ---- */

const char *SteamAPI_ISteamFriends_GetPersonaName(void *self)
{
    (void)self;
    return user() ? user() : "";
}

uint32_t SteamAPI_ISteamApps_GetAppInstallDir(void *self, uint32_t app, char *folder, uint32_t size)
{
    (void)self;
    char n[16], path[4096];
    snprintf(n, sizeof n, "%u", app);
    if (size == 0 || !install_dir(n, path, sizeof path))
        return 0;
    snprintf(folder, size, "%s", path);
    return (uint32_t)strlen(folder);
}

const char *SteamAPI_ISteamApps_GetCurrentGameLanguage(void *self)
{
    (void)self;
    const char *language = getenv("STEAM_STANDIN_LANGUAGE");
    return language ? language : "english";
}

bool SteamAPI_ISteamApps_MarkContentCorrupt(void *self, bool missing_files_only)
{
    (void)self, (void)missing_files_only;
    char path[4096];
    return install_dir(app_id(), path, sizeof path);
}

/* ---- ISteamUser ---- */

static char encrypted_ticket[4096];
static int encrypted_ticket_size;

uint32_t SteamAPI_ISteamUser_GetAuthTicketForWebApi(void *self, const char *identity)
{
    (void)self;
    struct { uint32_t ticket; int32_t result; int32_t size; char data[2560]; } response = { 0 };
    int length = snprintf(response.data, sizeof response.data, "%s:%s:%s", app_id(), user() ? user() : "",
                          identity ? identity : "");
    response.size = length < (int)sizeof response.data ? length : (int)sizeof response.data - 1;
    response.result = OK;
    pthread_mutex_lock(&lock);
    response.ticket = ++next_ticket;
    push(&queue, 168, 0, &response, sizeof response);
    pthread_mutex_unlock(&lock);
    return response.ticket;
}

uint64_t SteamAPI_ISteamUser_RequestEncryptedAppTicket(void *self, const void *data, int size)
{
    (void)self;
    int32_t result = data && size > 0 ? OK : INVALID_PARAM;
    pthread_mutex_lock(&lock);
    uint64_t call = ++next_call;
    if (result == OK) {
        int length = snprintf(encrypted_ticket, sizeof encrypted_ticket, "%s:%s:", app_id(), user() ? user() : "");
        if (length + size <= (int)sizeof encrypted_ticket) {
            memcpy(encrypted_ticket + length, data, size);
            encrypted_ticket_size = length + size;
        }
    }
    struct { uint64_t call; int32_t callback; uint32_t size; } completed = { call, 154, sizeof result };
    push(&results, 154, call, &result, sizeof result);
    push(&queue, 703, 0, &completed, sizeof completed);
    pthread_mutex_unlock(&lock);
    return call;
}

bool SteamAPI_ISteamUser_GetEncryptedAppTicket(void *self, void *ticket, int max, int *size)
{
    (void)self;
    pthread_mutex_lock(&lock);
    bool fits = encrypted_ticket_size <= max;
    *size = fits ? encrypted_ticket_size : 0;
    if (fits)
        memcpy(ticket, encrypted_ticket, encrypted_ticket_size);
    pthread_mutex_unlock(&lock);
    return fits;
}

/* ---- ManualDispatch ---- */

void SteamAPI_ManualDispatch_Init(void) {}
void SteamAPI_ManualDispatch_RunFrame(int pipe) { (void)pipe; }

bool SteamAPI_ManualDispatch_GetNextCallback(int pipe, CallbackMsg *msg)
{
    (void)pipe;
    pthread_mutex_lock(&lock);
    drop(last_callback);
    last_callback = queue;
    if (queue) {
        queue = queue->next;
        *msg = (CallbackMsg){ 1, last_callback->id, last_callback->data, last_callback->size };
    }
    pthread_mutex_unlock(&lock);
    return last_callback != NULL;
}

void SteamAPI_ManualDispatch_FreeLastCallback(int pipe)
{
    (void)pipe;
    pthread_mutex_lock(&lock);
    drop(last_callback);
    last_callback = NULL;
    pthread_mutex_unlock(&lock);
}

bool SteamAPI_ManualDispatch_GetAPICallResult(int pipe, uint64_t call, void *dest, int size, int expected, bool *failed)
{
    (void)pipe;
    pthread_mutex_lock(&lock);
    Node **link = &results;
    while (*link && ((*link)->call != call || (*link)->id != expected))
        link = &(*link)->next;
    Node *found = *link;
    if (found) {
        *link = found->next;
        memcpy(dest, found->data, found->size < size ? found->size : size);
        drop(found);
    }
    pthread_mutex_unlock(&lock);
    *failed = found == NULL || getenv("STEAM_STANDIN_IO_FAILURE") != NULL;
    return found != NULL;
}

/* ---- SteamNetworkingIdentity ---- */

enum { INVALID = 0, IP_ADDRESS = 1, STEAM_ID = 16, XBOX_PAIRWISE_ID = 17 };

typedef struct __attribute__((packed)) {
    int32_t type;
    int32_t size;
    union {
        uint64_t steam_id;
        struct __attribute__((packed)) { uint32_t ip; uint16_t port; } address;
        char xbox[33];
        uint8_t bytes[128];
    };
} Identity;

void SteamAPI_SteamNetworkingIdentity_Clear(Identity *self) { memset(self, 0, sizeof *self); }
bool SteamAPI_SteamNetworkingIdentity_IsInvalid(Identity *self) { return self->type == INVALID; }

void SteamAPI_SteamNetworkingIdentity_SetSteamID64(Identity *self, uint64_t id)
{
    SteamAPI_SteamNetworkingIdentity_Clear(self);
    self->type = STEAM_ID, self->size = sizeof id, self->steam_id = id;
}

uint64_t SteamAPI_SteamNetworkingIdentity_GetSteamID64(Identity *self)
{
    return self->type == STEAM_ID ? self->steam_id : 0;
}

void SteamAPI_SteamNetworkingIdentity_SetSteamID(Identity *self, uint64_t id) { SteamAPI_SteamNetworkingIdentity_SetSteamID64(self, id); }
uint64_t SteamAPI_SteamNetworkingIdentity_GetSteamID(Identity *self) { return SteamAPI_SteamNetworkingIdentity_GetSteamID64(self); }

void SteamAPI_SteamNetworkingIdentity_SetIPv4Addr(Identity *self, uint32_t ip, uint16_t port)
{
    SteamAPI_SteamNetworkingIdentity_Clear(self);
    self->type = IP_ADDRESS, self->size = sizeof self->address, self->address.ip = ip, self->address.port = port;
}

uint32_t SteamAPI_SteamNetworkingIdentity_GetIPv4(Identity *self)
{
    return self->type == IP_ADDRESS ? self->address.ip : 0;
}

bool SteamAPI_SteamNetworkingIdentity_SetXboxPairwiseID(Identity *self, const char *id)
{
    if (!id || strlen(id) >= sizeof self->xbox)
        return false;
    SteamAPI_SteamNetworkingIdentity_Clear(self);
    self->type = XBOX_PAIRWISE_ID, self->size = (int32_t)strlen(id) + 1;
    strcpy(self->xbox, id);
    return true;
}

bool SteamAPI_SteamNetworkingIdentity_IsEqualTo(Identity *self, Identity *other)
{
    return memcmp(self, other, sizeof *self) == 0;
}

void SteamAPI_SteamNetworkingIdentity_ToString(Identity *self, char *buf, int size)
{
    uint32_t ip = self->address.ip;
    switch (self->type) {
    case INVALID: snprintf(buf, size, "invalid"); break;
    case STEAM_ID: snprintf(buf, size, "steamid:%llu", (unsigned long long)self->steam_id); break;
    case IP_ADDRESS:
        snprintf(buf, size, "ip:%u.%u.%u.%u:%u", ip >> 24, (ip >> 16) & 255, (ip >> 8) & 255, ip & 255,
                 self->address.port);
        break;
    case XBOX_PAIRWISE_ID: snprintf(buf, size, "xboxpairwise:%s", self->xbox); break;
    default: snprintf(buf, size, "unknown:%d", self->type); break;
    }
}

bool SteamAPI_SteamNetworkingIdentity_ParseString(Identity *self, const char *text)
{
    unsigned long long id;
    unsigned a, b, c, d, port;
    int end = 0;
    SteamAPI_SteamNetworkingIdentity_Clear(self);
    if (!text)
        return false;
    if (strcmp(text, "invalid") == 0)
        return true;
    if (sscanf(text, "steamid:%llu%n", &id, &end) == 1 && text[end] == 0) {
        SteamAPI_SteamNetworkingIdentity_SetSteamID64(self, id);
        return true;
    }
    if (sscanf(text, "ip:%u.%u.%u.%u:%u%n", &a, &b, &c, &d, &port, &end) == 5 && text[end] == 0
        && a < 256 && b < 256 && c < 256 && d < 256 && port < 65536) {
        SteamAPI_SteamNetworkingIdentity_SetIPv4Addr(self, a << 24 | b << 16 | c << 8 | d, (uint16_t)port);
        return true;
    }
    if (strncmp(text, "xboxpairwise:", 13) == 0)
        return SteamAPI_SteamNetworkingIdentity_SetXboxPairwiseID(self, text + 13);
    return false;
}
