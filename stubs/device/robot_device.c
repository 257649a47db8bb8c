/* Stand-in for a real CoSpace robot on a serial port. It opens a pseudo-terminal, prints the name of its
 * port and answers the simulator's line protocol as the robot would:
 *   ID            -> "ID <id>"
 *   SPD left right   wheel speeds (5 mm/s a unit), which move its own pose on a 2.4 x 1.8 m field
 *   PLAY, PAUSE, STOP
 *   DATA          -> "DATA <13 sensor values> <teleport>" in the order of the robot design file
 * A line "teleport N" on its standard input raises the teleport flag; "quit" (or the end of input) ends it.
 * Usage: robot_device [id]  */
#define _XOPEN_SOURCE 600
#include <fcntl.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/select.h>
#include <sys/time.h>
#include <unistd.h>

static double x = 1.2, y = 0.9, heading = 0;  /* metres from the left/bottom edges, degrees */
static int left, right, playing, teleport;
static double playTime;

static double Now(void) { struct timeval t; gettimeofday(&t, 0); return t.tv_sec + t.tv_usec / 1e6; }

static int Edge(double angle)
{
    double a = angle * M_PI / 180;
    for (int cm = 0; cm < 100; cm++) {
        double px = x - cm / 100.0 * sin(a), py = y + cm / 100.0 * cos(a);
        if (px < 0 || px > 2.4 || py < 0 || py > 1.8) return cm;
    }
    return 100;
}

static void Answer(int fd, char *line, const char *id)
{
    char out[256];
    int l, r;
    if (strcmp(line, "ID") == 0) snprintf(out, sizeof out, "ID %s\n", id);
    else if (sscanf(line, "SPD %d %d", &l, &r) == 2) { left = l; right = r; return; }
    else if (strcmp(line, "PLAY") == 0) { if (!playing) playTime = Now(); playing = 1; return; }
    else if (strcmp(line, "PAUSE") == 0) { playing = 0; left = right = 0; return; }
    else if (strcmp(line, "STOP") == 0) { playing = 0; left = right = 0; teleport = 0; return; }
    else if (strcmp(line, "DATA") == 0)
        snprintf(out, sizeof out, "DATA %d %d %d 235 235 235 235 235 235 %d %d %d %d %d\n", Edge(heading + 45), Edge(heading),
                 Edge(heading - 45), (int)(x * 100), (int)(y * 100), ((int)heading % 360 + 360) % 360,
                 playing ? (int)((Now() - playTime) * 100) : 0, teleport);
    else return;
    if (write(fd, out, strlen(out)) < 0) exit(1);
}

int main(int argc, char **argv)
{
    const char *id = argc > 1 ? argv[1] : "R1";
    int pty = posix_openpt(O_RDWR | O_NOCTTY);
    if (pty < 0 || grantpt(pty) < 0 || unlockpt(pty) < 0) { perror("pty"); return 1; }
    printf("%s\n", ptsname(pty));
    fflush(stdout);
    char in[256], con[256];
    int nin = 0, ncon = 0;
    double last = Now();
    for (;;) {
        fd_set fds;
        FD_ZERO(&fds);
        FD_SET(pty, &fds);
        FD_SET(0, &fds);
        struct timeval wait = { 0, 20000 };
        if (select(pty + 1, &fds, 0, 0, &wait) < 0) return 1;
        double now = Now(), dt = now - last;
        last = now;
        double vl = left * 0.005, vr = right * 0.005;
        heading += (vr - vl) / 0.1 * dt * 180 / M_PI;
        x -= (vl + vr) / 2 * dt * sin(heading * M_PI / 180);
        y += (vl + vr) / 2 * dt * cos(heading * M_PI / 180);
        if (FD_ISSET(pty, &fds)) {
            char c;
            if (read(pty, &c, 1) == 1) {
                if (c == '\n' || c == '\r') { in[nin] = 0; if (nin) Answer(pty, in, id); nin = 0; }
                else if (nin < 255) in[nin++] = c;
            }
        }
        if (FD_ISSET(0, &fds)) {
            char c;
            if (read(0, &c, 1) != 1) return 0;
            if (c == '\n') {
                con[ncon] = 0;
                ncon = 0;
                if (strcmp(con, "quit") == 0) return 0;
                sscanf(con, "teleport %d", &teleport);
            } else if (ncon < 255) con[ncon++] = c;
        }
    }
}
