/*
 * Stand-in for the serial data logger that the program talks to through
 * src/AlveTra/Port/IO/PortAmbasador.cs (protocol from Commands.cs, Header.cs, Detail.cs and
 * Parser.cs). It is not the device: it opens a pseudo-terminal, links its serial end to PATH
 * (the port the program's PortName setting names) and answers each command with the reply
 * PortAmbasador parses: one command byte plus a fixed payload in, a fixed-length reply out,
 * status 0x00 OK / 0xFF error, BCD clock fields, little-endian words.
 *
 *   datalogger [-r HEX]... [-q HEX]... PATH DATAFILE
 *
 * -r HEX refuses that command (answers 0xFF), -q HEX leaves it unanswered. DATAFILE holds the
 * stored tests ("test YYYY-MM-DD HH:MM:SS", then rows) and the live input ("live", then rows);
 * a row is seconds from the start, voltage (V), temperature (C) and humidity (%RH). A stored
 * test's rate is one reading per step between its first two rows; the live rows are the input
 * from the stand-in's start, repeated, and their step gives the first sampling rate. Zero
 * voltage, set temperature and set humidity calibrate the live input: the value it has now
 * reads as zero, or as the temperature or humidity given, from then on; clearing ends the
 * correction. Each command and its answer is printed on stdout.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <math.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define C_GET_TIME 0x0A
#define C_SET_TIME 0x0B
#define C_SET_HC 0x15
#define C_CLEAR_HC 0x16
#define C_SET_TC 0x1F
#define C_CLEAR_TC 0x20
#define C_GET_SR 0x28
#define C_SET_SR 0x29
#define C_START 0x32
#define C_STOP 0x33
#define C_SET_VC 0x3F
#define C_GET_FN 0x46
#define C_GET_FH 0x47
#define C_GET_FD 0x48

#define CMD_OK 0x00
#define CMD_ERROR 0xFF
#define MAX_RATE 200
#define MAX_TESTS 64

struct row { double t, volts, celsius, humidity; };
struct series { struct tm start; int rate, count; struct row *rows; };

static struct series tests[MAX_TESTS], live;
static int test_count, master = -1;
static unsigned char refused[256], quiet[256];
static const char *link_path;
static volatile sig_atomic_t ended;

/* Device state: clock offset from this host's clock, sampling rate, corrections, stream. */
static time_t clock_offset;
static int rate;
static double volts_zero, temp_offset, humidity_offset;
static int streaming;
static long sent;
static double started, next_due;

static double now_s(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec + ts.tv_nsec / 1e9;
}

static unsigned char bcd(int n) { return (unsigned char)(((n / 10) << 4) | (n % 10)); }

static int from_bcd(unsigned char b)
{
	if ((b >> 4) > 9 || (b & 15) > 9)
		return -1;
	return (b >> 4) * 10 + (b & 15);
}

static int rate_of(const struct series *s)
{
	if (s->count < 2 || s->rows[1].t <= s->rows[0].t)
		return 1;
	int r = (int)lround(1.0 / (s->rows[1].t - s->rows[0].t));
	return r < 1 ? 1 : r > MAX_RATE ? MAX_RATE : r;
}

static void load(const char *file)
{
	FILE *f = fopen(file, "r");
	char line[256];
	struct series *cur = NULL;
	if (f == NULL)
	{
		perror(file);
		exit(1);
	}
	while (fgets(line, sizeof line, f) != NULL)
	{
		struct row r;
		struct tm tm;
		char *hash = strchr(line, '#');
		if (hash != NULL)
			*hash = '\0';
		memset(&tm, 0, sizeof tm);
		if (strncmp(line, "test", 4) == 0 && test_count < MAX_TESTS)
		{
			if (sscanf(line + 4, "%d-%d-%d %d:%d:%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday,
					&tm.tm_hour, &tm.tm_min, &tm.tm_sec) != 6)
				continue;
			tm.tm_year -= 1900;
			tm.tm_mon -= 1;
			tm.tm_isdst = -1;
			mktime(&tm); /* fills the weekday */
			cur = &tests[test_count++];
			cur->start = tm;
		}
		else if (strncmp(line, "live", 4) == 0)
			cur = &live;
		else if (cur != NULL && sscanf(line, "%lf %lf %lf %lf", &r.t, &r.volts, &r.celsius, &r.humidity) == 4)
		{
			cur->rows = realloc(cur->rows, (cur->count + 1) * sizeof r);
			cur->rows[cur->count++] = r;
		}
	}
	fclose(f);
	for (int i = 0; i < test_count; i++)
		tests[i].rate = rate_of(&tests[i]);
	if (live.count == 0)
	{
		fprintf(stderr, "%s: no live rows\n", file);
		exit(1);
	}
	rate = live.rate = rate_of(&live);
}

/* The live input now: the row in force at this time since the stand-in started, repeated. */
static const struct row *live_input(void)
{
	double step = live.count > 1 ? live.rows[1].t - live.rows[0].t : 1.0;
	double period = live.rows[live.count - 1].t + step;
	double t = fmod(now_s() - started, period);
	int i = 0;
	while (i + 1 < live.count && live.rows[i + 1].t <= t)
		i++;
	return &live.rows[i];
}

static void put_word(unsigned char *b, double value)
{
	long w = lround(value);
	w = w < 0 ? 0 : w > 65535 ? 65535 : w;
	b[0] = (unsigned char)(w & 0xFF);
	b[1] = (unsigned char)(w >> 8);
}

/* Six bytes as Detail.ParseData reads them: raw voltage word, tenths of C, tenths of %RH. */
static void reading(unsigned char *b, double volts, double celsius, double humidity)
{
	put_word(b, (volts + 20480.6) / 0.625019);
	put_word(b + 2, celsius * 10.0);
	put_word(b + 4, humidity * 10.0);
}

static void send_bytes(const unsigned char *b, size_t n)
{
	while (n > 0)
	{
		ssize_t w = write(master, b, n);
		if (w > 0)
		{
			b += w;
			n -= (size_t)w;
			continue;
		}
		if (w < 0 && errno != EAGAIN && errno != EINTR)
			return;
		struct pollfd p = { master, POLLOUT, 0 };
		if (poll(&p, 1, 1000) == 0)
			return; /* nobody reads the port: the rest is lost, as on a wire */
	}
}

static void status(unsigned char s)
{
	send_bytes(&s, 1);
	printf(" -> %s\n", s == CMD_OK ? "OK" : "ERROR");
}

/* Twelve bytes as Header.ParseData reads them. */
static void header(const struct tm *tm, int r, int size)
{
	unsigned char h[12] = { bcd(tm->tm_year - 100), bcd(tm->tm_wday + 1), bcd(tm->tm_mon + 1),
		bcd(tm->tm_mday), bcd(tm->tm_hour), bcd(tm->tm_min), bcd(tm->tm_sec), (unsigned char)r,
		(unsigned char)(size & 0xFF), (unsigned char)((size >> 8) & 0xFF),
		(unsigned char)((size >> 16) & 0xFF), (unsigned char)((size >> 24) & 0xFF) };
	send_bytes(h, sizeof h);
	printf(" -> %04d-%02d-%02d %02d:%02d:%02d, %d/s, %d readings\n", tm->tm_year + 1900,
		tm->tm_mon + 1, tm->tm_mday, tm->tm_hour, tm->tm_min, tm->tm_sec, r, size);
}

static struct tm device_clock(void)
{
	struct tm tm;
	time_t t = time(NULL) + clock_offset;
	localtime_r(&t, &tm);
	return tm;
}

static void set_clock(const unsigned char *p)
{
	/* second, minute, hour, weekday, day, month, year: the order SetDeviceTime sends. */
	struct tm tm;
	memset(&tm, 0, sizeof tm);
	tm.tm_sec = from_bcd(p[0]);
	tm.tm_min = from_bcd(p[1]);
	tm.tm_hour = from_bcd(p[2]);
	tm.tm_mday = from_bcd(p[4]);
	tm.tm_mon = from_bcd(p[5]) - 1;
	tm.tm_year = from_bcd(p[6]) + 100;
	tm.tm_isdst = -1;
	printf("SET_TIME %04d-%02d-%02d %02d:%02d:%02d", tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_mday,
		tm.tm_hour, tm.tm_min, tm.tm_sec);
	struct tm given = tm;
	time_t t = mktime(&tm);
	if (given.tm_sec < 0 || given.tm_sec > 59 || given.tm_min < 0 || given.tm_min > 59
		|| given.tm_hour < 0 || given.tm_hour > 23 || given.tm_mon < 0 || given.tm_mon > 11
		|| given.tm_mday < 1 || tm.tm_mday != given.tm_mday || t == (time_t)-1)
	{
		status(CMD_ERROR);
		return;
	}
	clock_offset = t - time(NULL);
	status(CMD_OK);
}

static void file_reply(int cmd, int idx)
{
	printf("%s %d", cmd == C_GET_FH ? "GET_FH" : "GET_FD", idx);
	if (idx < 0 || idx >= test_count)
	{
		status(CMD_ERROR);
		return;
	}
	struct series *s = &tests[idx];
	if (cmd == C_GET_FH)
	{
		header(&s->start, s->rate, s->count);
		return;
	}
	for (int i = 0; i < s->count; i++)
	{
		unsigned char b[6];
		reading(b, s->rows[i].volts, s->rows[i].celsius, s->rows[i].humidity);
		send_bytes(b, sizeof b);
	}
	printf(" -> %d readings\n", s->count);
}

static void command(int cmd, const unsigned char *p)
{
	int word = p[0] | (p[1] << 8);
	if (quiet[cmd])
	{
		printf("0x%02X -> no answer\n", cmd);
		return;
	}
	if (refused[cmd])
	{
		printf("0x%02X refused", cmd);
		status(CMD_ERROR);
		return;
	}
	switch (cmd)
	{
	case C_GET_TIME:
	{
		struct tm tm = device_clock();
		unsigned char b[7] = { bcd(tm.tm_sec), bcd(tm.tm_min), bcd(tm.tm_hour), bcd(tm.tm_wday + 1),
			bcd(tm.tm_mday), bcd(tm.tm_mon + 1), bcd(tm.tm_year - 100) };
		send_bytes(b, sizeof b);
		printf("GET_TIME -> %04d-%02d-%02d %02d:%02d:%02d\n", tm.tm_year + 1900, tm.tm_mon + 1,
			tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec);
		break;
	}
	case C_SET_TIME:
		set_clock(p);
		break;
	case C_SET_HC:
		humidity_offset = word / 10.0 - live_input()->humidity;
		printf("SET_HC %d, correction %+.1f %%RH", word, humidity_offset);
		status(CMD_OK);
		break;
	case C_CLEAR_HC:
		humidity_offset = 0;
		printf("CLEAR_HC");
		status(CMD_OK);
		break;
	case C_SET_TC:
		temp_offset = word / 10.0 - live_input()->celsius;
		printf("SET_TC %d, correction %+.1f C", word, temp_offset);
		status(CMD_OK);
		break;
	case C_CLEAR_TC:
		temp_offset = 0;
		printf("CLEAR_TC");
		status(CMD_OK);
		break;
	case C_GET_SR:
	{
		unsigned char b = (unsigned char)rate;
		send_bytes(&b, 1);
		printf("GET_SR -> %d\n", rate);
		break;
	}
	case C_SET_SR:
		printf("SET_SR %d", p[0]);
		if (p[0] < 1 || p[0] > MAX_RATE)
		{
			status(CMD_ERROR);
			break;
		}
		rate = p[0];
		status(CMD_OK);
		break;
	case C_SET_VC:
		volts_zero = live_input()->volts;
		printf("SET_VC, zero at %.1f V", volts_zero);
		status(CMD_OK);
		break;
	case C_START:
	{
		struct tm tm = device_clock();
		printf("START");
		header(&tm, rate, 0);
		streaming = 1;
		sent = 0;
		next_due = now_s() + 1.0 / rate;
		break;
	}
	case C_STOP:
		printf("STOP after %ld readings", streaming ? sent : 0L);
		streaming = 0;
		status(CMD_OK);
		break;
	case C_GET_FN:
	{
		unsigned char b[2] = { (unsigned char)(test_count & 0xFF), (unsigned char)(test_count >> 8) };
		send_bytes(b, sizeof b);
		printf("GET_FN -> %d\n", test_count);
		break;
	}
	case C_GET_FH:
	case C_GET_FD:
		file_reply(cmd, word);
		break;
	default:
		printf("0x%02X unknown", cmd);
		status(CMD_ERROR);
		break;
	}
}

/* Payload bytes after each command byte, as PortAmbasador frames them. */
static size_t payload(int cmd)
{
	switch (cmd)
	{
	case C_SET_TIME: return 7;
	case C_SET_HC: case C_SET_TC: case C_SET_SR: case C_SET_VC: case C_GET_FH: case C_GET_FD: return 2;
	default: return 0;
	}
}

static void on_signal(int sig) { (void)sig; ended = 1; }

static void open_port(void)
{
	struct termios tio;
	master = posix_openpt(O_RDWR | O_NOCTTY);
	if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
	{
		perror("pty");
		exit(1);
	}
	/* The serial end stays open here too, so the pty lives while the program closes and
	 * reopens its port; raw, so binary bytes pass unchanged. */
	int slave = open(ptsname(master), O_RDWR | O_NOCTTY);
	tcgetattr(slave, &tio);
	cfmakeraw(&tio);
	tcsetattr(slave, TCSANOW, &tio);
	fcntl(master, F_SETFL, fcntl(master, F_GETFL) | O_NONBLOCK);
	unlink(link_path);
	if (symlink(ptsname(master), link_path) != 0)
	{
		perror(link_path);
		exit(1);
	}
}

int main(int argc, char **argv)
{
	int opt;
	while ((opt = getopt(argc, argv, "r:q:")) != -1)
		(opt == 'r' ? refused : quiet)[strtol(optarg, NULL, 16) & 0xFF] = 1;
	if (argc - optind != 2)
	{
		fprintf(stderr, "usage: %s [-r HEX]... [-q HEX]... PATH DATAFILE\n", argv[0]);
		return 2;
	}
	setvbuf(stdout, NULL, _IOLBF, 0);
	link_path = argv[optind];
	load(argv[optind + 1]);
	started = now_s();

	struct sigaction sa;
	memset(&sa, 0, sizeof sa);
	sa.sa_handler = on_signal;
	sigaction(SIGINT, &sa, NULL);
	sigaction(SIGTERM, &sa, NULL);
	sigaction(SIGHUP, &sa, NULL);
	open_port();
	printf("%d stored test(s), %d/s, serial port %s at %s\n", test_count, rate, ptsname(master), link_path);

	unsigned char in[64];
	size_t have = 0;
	while (!ended)
	{
		int wait = -1;
		if (streaming)
		{
			double left = next_due - now_s();
			wait = left <= 0 ? 0 : (int)(left * 1000) + 1;
		}
		struct pollfd p = { master, POLLIN, 0 };
		if (poll(&p, 1, wait) > 0 && (p.revents & POLLIN))
		{
			ssize_t n = read(master, in + have, sizeof in - have);
			if (n > 0)
				have += (size_t)n;
			while (have > 0 && have >= 1 + payload(in[0]))
			{
				size_t len = 1 + payload(in[0]);
				unsigned char args[8] = { 0 };
				memcpy(args, in + 1, len - 1);
				command(in[0], args);
				memmove(in, in + len, have - len);
				have -= len;
			}
		}
		if (streaming && now_s() >= next_due)
		{
			const struct row *r = live_input();
			unsigned char b[6];
			reading(b, r->volts - volts_zero, r->celsius + temp_offset, r->humidity + humidity_offset);
			send_bytes(b, sizeof b);
			sent++;
			next_due += 1.0 / rate;
		}
	}
	unlink(link_path);
	return 0;
}
