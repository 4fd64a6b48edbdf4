/* Stand-in for FTDI's D2XX driver (ftd2xx), only the functions 013's USB_FTDI/USB_FTDIAsync import.
 * The devices are those of stubs/DeviceSimulator's USB endpoint at FTD2XX_SIMULATOR=127.x.y.z:port (unset: none);
 * its protocol: "LIST\n" -> one line "locid serial description" per device, then end of stream;
 * "OPEN L <locid>\n" or "OPEN S <serial>\n" -> "OK\n" and from then on the device's bytes both ways. */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

enum { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR, FT_INVALID_PARAMETER = 6 };
#define FT_OPEN_BY_SERIAL_NUMBER 1
#define FT_OPEN_BY_LOCATION 4
#define FT_DEVICE_232R 5

typedef struct { int fd; unsigned read_timeout; } port;
static struct { unsigned loc; char serial[16], desc[64]; } devs[16];
static int ndevs;

/* Connects to the simulator (loopback only) and sends the request; -1 if there is none. */
static int connect_sim(const char *request)
{
    const char *addr = getenv("FTD2XX_SIMULATOR");
    char host[64];
    int p, one = 1;
    struct sockaddr_in sa = { .sin_family = AF_INET };
    if (!addr || sscanf(addr, "%63[^:]:%d", host, &p) != 2 || inet_pton(AF_INET, host, &sa.sin_addr) != 1
        || ntohl(sa.sin_addr.s_addr) >> 24 != 127)
        return -1;
    sa.sin_port = htons(p);
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) return -1;
    if (connect(fd, (struct sockaddr *)&sa, sizeof sa) < 0 || send(fd, request, strlen(request), MSG_NOSIGNAL) < 0)
    {
        close(fd);
        return -1;
    }
    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    return fd;
}

/* One line without its '\n'; 0 at end of stream. */
static int read_line(int fd, char *line, int size)
{
    int n = 0;
    char c;
    while (n < size - 1 && recv(fd, &c, 1, 0) == 1 && c != '\n') line[n++] = c;
    line[n] = 0;
    return n;
}

int FT_CreateDeviceInfoList(int *count)
{
    char line[128];
    int fd = connect_sim("LIST\n");
    ndevs = 0;
    while (fd >= 0 && ndevs < 16 && read_line(fd, line, sizeof line) > 0)
        if (sscanf(line, "%u %15s %63[^\n]", &devs[ndevs].loc, devs[ndevs].serial, devs[ndevs].desc) == 3) ndevs++;
    if (fd >= 0) close(fd);
    *count = ndevs;
    return FT_OK;
}

int FT_GetDeviceInfoDetail(int index, unsigned *flags, unsigned *type, unsigned *id, unsigned *loc, char *serial, char *desc, void **handle)
{
    if (index < 0 || index >= ndevs) return FT_DEVICE_NOT_FOUND;
    *flags = 0;
    *type = FT_DEVICE_232R;
    *id = 0x04036001;
    *loc = devs[index].loc;
    strcpy(serial, devs[index].serial);
    strcpy(desc, devs[index].desc);
    *handle = NULL;
    return FT_OK;
}

int FT_OpenEx(void *arg, unsigned flags, void **handle)
{
    char request[64], answer[8];
    if (flags == FT_OPEN_BY_LOCATION) snprintf(request, sizeof request, "OPEN L %u\n", (unsigned)(uintptr_t)arg);
    else if (flags == FT_OPEN_BY_SERIAL_NUMBER) snprintf(request, sizeof request, "OPEN S %.15s\n", (const char *)arg);
    else return FT_INVALID_PARAMETER;
    int fd = connect_sim(request);
    if (fd < 0) return FT_DEVICE_NOT_FOUND;
    if (!read_line(fd, answer, sizeof answer) || strcmp(answer, "OK"))
    {
        close(fd);
        return FT_DEVICE_NOT_OPENED;
    }
    port *p = malloc(sizeof *p);
    p->fd = fd;
    p->read_timeout = 0;
    *handle = p;
    return FT_OK;
}

int FT_Close(port *p)
{
    if (!p) return FT_INVALID_HANDLE;
    close(p->fd);
    free(p);
    return FT_OK;
}

/* Line settings mean nothing on the loopback link. */
int FT_SetBaudRate(port *p, int baud) { return p ? FT_OK : FT_INVALID_HANDLE; }
int FT_SetDataCharacteristics(port *p, unsigned char bits, unsigned char stop, unsigned char parity) { return p ? FT_OK : FT_INVALID_HANDLE; }
int FT_SetFlowControl(port *p, unsigned mode, unsigned char xon, unsigned char xoff) { return p ? FT_OK : FT_INVALID_HANDLE; }

int FT_SetTimeouts(port *p, unsigned read_timeout, unsigned write_timeout)
{
    if (!p) return FT_INVALID_HANDLE;
    p->read_timeout = read_timeout;
    return FT_OK;
}

/* Mask bit 1: drops the bytes received and not yet read. */
int FT_Purge(port *p, unsigned mask)
{
    char buffer[512];
    if (!p) return FT_INVALID_HANDLE;
    if (mask & 1) while (recv(p->fd, buffer, sizeof buffer, MSG_DONTWAIT) > 0) { }
    return FT_OK;
}

int FT_Write(port *p, const char *data, int length, int *written)
{
    if (!p) return FT_INVALID_HANDLE;
    *written = send(p->fd, data, length, MSG_NOSIGNAL);
    if (*written >= 0) return FT_OK;
    *written = 0;
    return FT_IO_ERROR;
}

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

/* Like D2XX: waits until length bytes came or the read timeout passed (0 = no timeout); fewer bytes are still FT_OK. */
int FT_Read(port *p, char *data, int length, int *count)
{
    if (!p) return FT_INVALID_HANDLE;
    long long deadline = now_ms() + p->read_timeout;
    *count = 0;
    while (*count < length)
    {
        long long left = p->read_timeout ? deadline - now_ms() : -1;
        struct pollfd pfd = { .fd = p->fd, .events = POLLIN };
        if ((p->read_timeout && left <= 0) || poll(&pfd, 1, (int)left) <= 0) break;
        int n = recv(p->fd, data + *count, length - *count, 0);
        if (n <= 0) return *count ? FT_OK : FT_IO_ERROR;
        *count += n;
    }
    return FT_OK;
}

int FT_GetQueueStatus(port *p, int *available)
{
    if (!p) return FT_INVALID_HANDLE;
    return ioctl(p->fd, FIONREAD, available) == 0 ? FT_OK : FT_IO_ERROR;
}
