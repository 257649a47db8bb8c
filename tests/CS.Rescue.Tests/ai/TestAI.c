/* An AI library for the tests. What it does follows the time it is given:
 * below 1000 it drives (left 30, right 50), at 2000 it collects, at 3000 it deposits, else it stands;
 * from 5000 on it asks to teleport to point 2. Its debug text tells what it was last given. */
#include <stdio.h>

static int lastTime, lastMode, lastCount, lastX, teleport, superX, superY, superNum;
static char debug[256];

const char *GetTeamName(void) { return TEAM; }

void RunAI(const int *sensors, int count, int time, int mode, int *out)
{
    lastTime = time; lastMode = mode; lastCount = count; lastX = count > 9 ? sensors[9] : -1;
    out[0] = out[1] = out[2] = 0;
    if (time < 1000) { out[0] = 30; out[1] = 50; }
    if (time == 2000) out[2] = 1;
    if (time == 3000) out[2] = 2;
    teleport = time >= 5000 ? 2 : 0;
}

int GetTeleport(void) { return teleport; }

void SetSuperObj(int x, int y, int num) { superX = x; superY = y; superNum = num; }

const char *GetDebugInfo(void)
{
    snprintf(debug, sizeof debug, "time=%d;mode=%d;inputs=%d;x=%d;super=%d,%d,%d", lastTime, lastMode, lastCount, lastX, superX, superY, superNum);
    return debug;
}
