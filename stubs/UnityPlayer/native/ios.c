// Stands in for the iOS app's native side (the Objective-C functions that the scripts declare with
// DllImport("__Internal")): each function forwards its name and its formatted arguments to the player.
#include <stdio.h>

typedef void (*host_cb)(const char *name, const char *args);
static host_cb host;

void set_host(host_cb cb)
{
    host = cb;
}

static void fwd(const char *name, const char *args)
{
    if (host)
    {
        host(name, args ? args : "");
    }
}

#define S(p) ((p) ? (p) : "")
#define NOARG(f) void f(void) { fwd(#f, ""); }
#define STR(f) void f(const char *s) { fwd(#f, s); }

NOARG(iOSAlertEndMes)
NOARG(IsValidClick)
NOARG(iOSPauseUnity)
NOARG(UnityFirstStartSendToIOS)
NOARG(UnityToiOSCallPay)
STR(PayFlowerWithAppStore)
STR(endAudio)
STR(IOSGetUnityCurrentGameState)
STR(U3DToiOSMD5String)
STR(ChangeWithFont)
STR(callOrgMenu)

void playAudio(const char *type, const char *path, float volume, int loop)
{
    char b[4096];
    snprintf(b, sizeof b, "%s %s %g %d", S(type), S(path), volume, loop);
    fwd("playAudio", b);
}

void setVolume(const char *type, float volume)
{
    char b[1024];
    snprintf(b, sizeof b, "%s %g", S(type), volume);
    fwd("setVolume", b);
}
