/* Stand-in for winmm.dll's joystick functions, for Mono on Linux. Joystick n is the Linux joystick device
 * /dev/input/js<n>; the setting CSR_JOYSTICK (an environment variable) names another file for joystick 0,
 * read in the same event format (struct js_event). Axes 0..5 become X, Y, Z, R, U, V (0..65535). */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MAXJOY 16
#define JOYERR_NOERROR 0
#define JOYERR_PARMS 165
#define JOYERR_UNPLUGGED 167

struct js_event { uint32_t time; int16_t value; uint8_t type; uint8_t number; };

typedef struct {
    uint16_t wMid, wPid;
    char szPname[32];
    uint32_t rest[19];
    char szRegKey[32];
    char szOEMVxD[260];
} JOYCAPS;

typedef struct {
    uint32_t dwSize, dwFlags, pos[6];
    uint32_t dwButtons, dwButtonNumber, dwPOV, dwReserved1, dwReserved2;
} JOYINFOEX;

static int fds[MAXJOY];
static int opened[MAXJOY];
static int32_t axes[MAXJOY][6];
static uint32_t buttons[MAXJOY];

/* (Re)opens joystick id: each search for devices starts from their present state. */
static int Open(int id)
{
    char name[64];
    const char *file = getenv("CSR_JOYSTICK");
    if (opened[id]) close(fds[id]);
    opened[id] = 0;
    buttons[id] = 0;
    for (int a = 0; a < 6; a++) axes[id][a] = 32767;
    if (id != 0 || !file) { snprintf(name, sizeof name, "/dev/input/js%d", id); file = name; }
    fds[id] = open(file, O_RDONLY | O_NONBLOCK);
    opened[id] = fds[id] >= 0;
    return fds[id];
}

int joyGetNumDevs(void) { return MAXJOY; }

int joyGetDevCaps(intptr_t id, JOYCAPS *caps, int size)
{
    if (id < 0 || id >= MAXJOY) return JOYERR_PARMS;
    if (Open((int)id) < 0) return JOYERR_UNPLUGGED;
    memset(caps, 0, sizeof *caps);
    strcpy(caps->szPname, "Linux joystick");
    return JOYERR_NOERROR;
}

int joyGetPosEx(int id, JOYINFOEX *info)
{
    if (id < 0 || id >= MAXJOY) return JOYERR_PARMS;
    if (!opened[id]) return JOYERR_UNPLUGGED;
    struct js_event e;
    while (read(fds[id], &e, sizeof e) == sizeof e) {
        int type = e.type & ~0x80;
        if (type == 1 && e.number < 32) {
            if (e.value) buttons[id] |= 1u << e.number; else buttons[id] &= ~(1u << e.number);
        }
        if (type == 2 && e.number < 6) axes[id][e.number] = e.value + 32767;
    }
    for (int a = 0; a < 6; a++) info->pos[a] = axes[id][a];
    info->dwButtons = buttons[id];
    return JOYERR_NOERROR;
}
