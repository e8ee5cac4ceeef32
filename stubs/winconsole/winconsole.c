/* Stand-in for the Windows console API (kernel32/user32) that R.ConsoleProcess.RconsoleControl
 * calls through [DllImport]; Linux has no console window, so Mono maps those names here
 * (see 001_Source/R.dll.config). SIGINT reaches the registered handler as ctrlCevent (0),
 * SIGHUP as ctrlCloseEvent (2); there is no window or menu, so those calls just succeed. */
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef int (*HandlerRoutine)(int ctrlType);

static HandlerRoutine handler;
static int signalPipe[2] = {-1, -1};

static void on_signal(int number)
{
    unsigned char ctrlType = number == SIGINT ? 0 : 2;
    ssize_t written = write(signalPipe[1], &ctrlType, 1);
    (void)written;
}

/* The signal handler only records the signal: this thread calls the managed handler. */
static void *dispatch(void *unused)
{
    unsigned char ctrlType;
    (void)unused;
    while (read(signalPipe[0], &ctrlType, 1) == 1)
        if (handler) handler(ctrlType);
    return NULL;
}

int SetConsoleCtrlHandler(HandlerRoutine routine, int add)
{
    if (!add) { if (handler == routine) handler = NULL; return 1; }
    handler = routine;
    if (signalPipe[0] < 0)
    {
        pthread_t thread;
        struct sigaction action;
        if (pipe(signalPipe) != 0) return 0;
        pthread_create(&thread, NULL, dispatch, NULL);
        pthread_detach(thread);
        memset(&action, 0, sizeof action);
        action.sa_handler = on_signal;
        action.sa_flags = SA_RESTART;
        sigemptyset(&action.sa_mask);
        sigaction(SIGINT, &action, NULL);
        sigaction(SIGHUP, &action, NULL);
    }
    return 1;
}

intptr_t GetConsoleWindow(void) { return 1; }

intptr_t GetSystemMenu(intptr_t window, int revert) { (void)revert; return window; }

int DeleteMenu(intptr_t menu, int position, int flags) { (void)menu; (void)position; (void)flags; return 1; }
