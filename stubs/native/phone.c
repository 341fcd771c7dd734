/*
 * Stand-in for the phone's native libraries (Windows Mobile coredll and aygshell, and the HTC
 * G-sensor library HTCSensorSDK), mapped to this file's library by GRemote.exe.config's dllmap.
 * Each call does the plain part of its work and writes one line to stderr. The G-sensor reads
 * the tilt from the file named by GREMOTE_TILT (three integers X Y Z, about 1000 per g), read
 * again at each call; without that variable there is no G-sensor.
 */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>

static void *foreground = (void *)1;

void *GetForegroundWindow(void)
{
    fprintf(stderr, "GetForegroundWindow %p\n", foreground);
    return foreground;
}

int SetForegroundWindow(void *hwnd)
{
    foreground = hwnd;
    fprintf(stderr, "SetForegroundWindow %p\n", hwnd);
    return 1;
}

int SHFullScreen(void *hwnd, int flags)
{
    fprintf(stderr, "SHFullScreen flags 0x%x\n", flags);
    return 1;
}

void *FindWindow(const uint16_t *cls, const uint16_t *name)
{
    char s[64];
    int i = 0;
    for (; cls && cls[i] && i < 63; i++)
        s[i] = (char)cls[i];
    s[i] = 0;
    fprintf(stderr, "FindWindow %s\n", s);
    return (void *)2;
}

int ShowWindow(void *hwnd, int cmd)
{
    fprintf(stderr, "ShowWindow %p %s\n", hwnd, cmd ? "show" : "hide");
    return 1;
}

int SetSystemPowerState(const uint16_t *state, int flags, int options)
{
    fprintf(stderr, "SetSystemPowerState flags 0x%x\n", flags);
    return 0;
}

struct nled_settings { int led, offonblink, total, on, off, metaon, metaoff; };

int NLedSetDevice(int id, struct nled_settings *s)
{
    fprintf(stderr, "Led %d %s\n", s->led, s->offonblink ? "On" : "Off");
    return 1;
}

int ChangeDisplaySettingsEx(const uint16_t *device, const uint8_t *devmode, void *hwnd, int flags, void *lparam)
{
    uint32_t o;
    memcpy(&o, devmode + 188, 4);
    fprintf(stderr, "ChangeDisplaySettingsEx orientation %d\n", o == 4 ? 270 : (int)o * 90);
    /* Turns the screen of stubs/phone; where it cannot turn, nothing changes. */
    system(o == 1 || o == 4 ? "xrandr -s 640x480 >/dev/null 2>&1" : "xrandr -s 480x640 >/dev/null 2>&1");
    return 0;
}

struct gsensor_data { int16_t tiltx, tilty, tiltz, unknown1; int32_t angley, anglex, unknown2; };

void *HTCSensorOpen(unsigned sensor)
{
    const char *f = getenv("GREMOTE_TILT");
    fprintf(stderr, "HTCSensorOpen %u %s\n", sensor, f ? f : "(no GREMOTE_TILT: no sensor)");
    return f ? (void *)1 : NULL;
}

void HTCSensorClose(void *handle)
{
    fprintf(stderr, "HTCSensorClose\n");
}

void *HTCSensorGetDataOutput(void *handle, struct gsensor_data *d)
{
    int x = 0, y = 0, z = 0;
    const char *f = getenv("GREMOTE_TILT");
    FILE *in = f ? fopen(f, "r") : NULL;
    if (in) {
        if (fscanf(in, "%d %d %d", &x, &y, &z) != 3)
            x = y = z = 0;
        fclose(in);
    }
    memset(d, 0, sizeof *d);
    d->tiltx = (int16_t)x;
    d->tilty = (int16_t)y;
    d->tiltz = (int16_t)z;
    fprintf(stderr, "HTCSensorGetDataOutput %d %d %d\n", x, y, z);
    return handle;
}
