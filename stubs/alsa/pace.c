/*
 * Stand-in for the sound device's clock (stubs/alsa): ALSA's file plugin pipes what is played into
 * this program, which appends it to the file named by ALSA_SOUND_FILE (default "sound.raw") and
 * reads no faster than the device would play it (RATE CHANNELS BITS from the plugin's %r %c %b),
 * so players block, loop and stop as on a sound card.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    if (argc < 4)
        return 2;
    double bytesPerSecond = atof(argv[1]) * atoi(argv[2]) * (atoi(argv[3]) / 8);
    const char *name = getenv("ALSA_SOUND_FILE");
    FILE *out = fopen(name != NULL && *name ? name : "sound.raw", "ab");
    if (out == NULL || bytesPerSecond <= 0)
        return 1;
    fcntl(0, F_SETPIPE_SZ, 4096); /* small pipe: the player waits for the device, not a buffer */
    char buf[2048];
    double total = 0;
    struct timespec start, now;
    clock_gettime(CLOCK_MONOTONIC, &start);
    ssize_t n;
    while ((n = read(0, buf, sizeof buf)) > 0) {
        fwrite(buf, 1, n, out);
        fflush(out);
        total += n;
        clock_gettime(CLOCK_MONOTONIC, &now);
        double ahead = total / bytesPerSecond - ((now.tv_sec - start.tv_sec) + (now.tv_nsec - start.tv_nsec) / 1e9);
        if (ahead > 0)
            usleep((useconds_t)(ahead * 1e6));
        else if (ahead < -0.05) { /* the device was idle: the clock starts again */
            start = now;
            total = 0;
        }
    }
    fclose(out);
    return 0;
}
