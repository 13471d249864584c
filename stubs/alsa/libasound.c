/*
 * Stand-in for the sound device: the ALSA PCM calls that Mono's SoundPlayer makes (Mono.Audio.AlsaDevice),
 * built into out/alsa/libasound.so.2, which a run puts first with LD_LIBRARY_PATH=out/alsa. Each opened
 * PCM appends what is played, raw, to the file named by ALSA_SOUND_FILE when it opens ("sound.raw" in the
 * working folder without it) and takes as long as a sound card would: writei returns when the frames
 * before the last 50 ms have been played, drain when all of them have.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#define LEAD 0.05

enum { FORMAT_U8 = 1, FORMAT_S16_LE = 2 };

typedef struct {
    unsigned rate, channels, bits;
} hw_params;

typedef struct {
    FILE *file;
    hw_params hw;
    double start, played; /* time of the first frame since the device was idle; seconds written since */
} pcm;

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static void wait_until(double when)
{
    double left = when - now();
    if (left <= 0)
        return;
    struct timespec t = { (time_t)left, (long)((left - (time_t)left) * 1e9) };
    while (nanosleep(&t, &t) != 0 && errno == EINTR)
        ;
}

int snd_pcm_open(pcm **handle, const char *name, int stream, int mode)
{
    const char *path = getenv("ALSA_SOUND_FILE");
    pcm *p = calloc(1, sizeof(pcm));
    if (p == NULL)
        return -ENOMEM;
    p->file = fopen(path != NULL && *path ? path : "sound.raw", "ab");
    if (p->file == NULL) {
        free(p);
        return -errno;
    }
    p->hw.rate = 44100;
    p->hw.channels = 1;
    p->hw.bits = 16;
    *handle = p;
    return 0;
}

int snd_pcm_close(pcm *p)
{
    fclose(p->file);
    free(p);
    return 0;
}

int snd_pcm_writei(pcm *p, const void *buffer, int frames)
{
    int frame = p->hw.channels * p->hw.bits / 8;
    if (frames <= 0 || frame <= 0)
        return 0;
    fwrite(buffer, frame, frames, p->file);
    fflush(p->file);
    double t = now();
    if (p->start + p->played < t) { /* the device ran dry: it starts again now */
        p->start = t;
        p->played = 0;
    }
    p->played += (double)frames / p->hw.rate;
    wait_until(p->start + p->played - LEAD);
    return frames;
}

int snd_pcm_drain(pcm *p)
{
    wait_until(p->start + p->played);
    return 0;
}

int snd_pcm_prepare(pcm *p) { return 0; }
int snd_pcm_state(pcm *p) { return 2; /* SND_PCM_STATE_PREPARED */ }

int snd_pcm_set_params(pcm *p, int format, int access, unsigned channels, unsigned rate, int resample, unsigned latency)
{
    p->hw.bits = format == FORMAT_U8 ? 8 : 16;
    p->hw.channels = channels;
    p->hw.rate = rate;
    return 0;
}

int snd_pcm_hw_params_malloc(hw_params **params)
{
    *params = calloc(1, sizeof(hw_params));
    return *params != NULL ? 0 : -ENOMEM;
}

void snd_pcm_hw_params_free(hw_params *params) { free(params); }

int snd_pcm_hw_params_any(pcm *p, hw_params *params)
{
    *params = p->hw;
    return 0;
}

int snd_pcm_hw_params_set_access(pcm *p, hw_params *params, int access) { return 0; }

int snd_pcm_hw_params_set_format(pcm *p, hw_params *params, int format)
{
    if (format != FORMAT_U8 && format != FORMAT_S16_LE)
        return -EINVAL;
    params->bits = format == FORMAT_U8 ? 8 : 16;
    return 0;
}

int snd_pcm_hw_params_set_channels(pcm *p, hw_params *params, unsigned channels)
{
    params->channels = channels;
    return 0;
}

int snd_pcm_hw_params_set_rate_near(pcm *p, hw_params *params, unsigned *rate, int *dir)
{
    params->rate = *rate;
    return 0;
}

/* 0.5 s buffer, periods of 50 ms (sizes in frames, times in microseconds) */
int snd_pcm_hw_params_get_buffer_time_max(hw_params *params, unsigned *time, int *dir) { *time = 500000; return 0; }
int snd_pcm_hw_params_set_buffer_time_near(pcm *p, hw_params *params, unsigned *time, int *dir) { *time = 500000; return 0; }
int snd_pcm_hw_params_set_period_time_near(pcm *p, hw_params *params, unsigned *time, int *dir) { *time = 50000; return 0; }
int snd_pcm_hw_params_set_buffer_size_near(pcm *p, hw_params *params, uint32_t *size) { return 0; }
int snd_pcm_hw_params_get_period_size(hw_params *params, uint32_t *size, int *dir) { *size = params->rate / 20; return 0; }
int snd_pcm_hw_params_get_buffer_size(hw_params *params, uint32_t *size) { *size = params->rate / 2; return 0; }

int snd_pcm_hw_params(pcm *p, hw_params *params)
{
    if (params->rate == 0 || params->channels == 0)
        return -EINVAL;
    p->hw = *params;
    return 0;
}

int snd_pcm_sw_params_malloc(void **params)
{
    *params = calloc(1, 64);
    return *params != NULL ? 0 : -ENOMEM;
}

void snd_pcm_sw_params_free(void *params) { free(params); }
int snd_pcm_sw_params_current(pcm *p, void *params) { return 0; }
int snd_pcm_sw_params_set_avail_min(pcm *p, void *params, uint32_t frames) { return 0; }
int snd_pcm_sw_params_set_start_threshold(pcm *p, void *params, uint32_t frames) { return 0; }
int snd_pcm_sw_params(pcm *p, void *params) { return 0; }
