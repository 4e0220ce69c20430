/*
 * Stand-in for the PDM-IR module library "PDM-IR.dll", built as libPDM-IR.so when not on
 * Windows (Mono finds it for DllImport "PDM-IR.dll"). No device is behind it: the modules named
 * in the environment variable PDMIR_STUB_MODULES (serial numbers, comma-separated; one module,
 * serial 1, when unset) are kept in memory, each with its configuration, status, info,
 * configuration slots 1 to 10 and five counters filled as the integration time elapses.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { RESULT_OK, RESULT_DATA_OUT_LIMIT_HIGH, RESULT_DATA_OUT_LIMIT_LOW, RESULT_DATA_ERROR,
       RESULT_ERROR_COMMUNICATION, RESULT_DATA_NOTCOMPATIBLE };
enum { AVALANCHE, VALIDGATE, AUXIN, TRIGGERIN, INTERNALTRIGGER, COUNTERS };

#define MAX_MODULES 16
#define RING 20
#define SLOTS 10
#define NAME_LENGTH 64

/* Same layouts as MODULECONFIG, MODULESTATUS and MODULEINFOMarshal of the C# wrappers. */
typedef struct
{
    uint16_t Amplitude;
    int32_t Temperature;
    uint32_t HoldOff;
    int32_t holdOffLevel;
    int32_t GateMode;
    int32_t GateShape;
    int32_t TriggerEdge;
    int16_t TriggerInTh;
    int16_t AuxInTh;
    int32_t TriggerFunction;
    uint32_t Frequency;
    uint32_t Ton;
    int32_t TtlOut;
    int32_t NimOut;
    uint8_t DelayTriggerIn;
    uint8_t DelayTriggerInternal;
    uint8_t DelayAuxIn;
    uint8_t DelayGate;
    uint8_t DelayNimOut;
    uint8_t DelayTtlOut;
    uint16_t CounterIntegrationTime;
    int32_t CounterStatus[COUNTERS]; /* Avalanche, ValidGate, AuxIn, TriggerIn, InternalTrigger */
} MODULECONFIG;

typedef struct
{
    int32_t moduleStatus;
    int32_t temperatureStatus;
    int32_t spadStatus;
    int32_t gateStatus;
    int32_t warmup;
    uint32_t ErrorStatus;
} MODULESTATUS;

typedef struct
{
    uint16_t SN;
    int32_t SpadType;
    char SpadName[16];
    char FpgaFwVer[16];
    char FpgaHwVer[16];
    char McuFwVer[16];
    char McuHwVer[16];
} MODULEINFO;

typedef struct
{
    uint32_t values[RING];
    uint8_t index;
    double last; /* ms, when the slot at index was filled */
} COUNTER;

typedef struct
{
    int open;
    MODULECONFIG config;
    MODULESTATUS status;
    MODULEINFO info;
    int used[SLOTS + 1];
    MODULECONFIG slots[SLOTS + 1];
    char names[SLOTS + 1][NAME_LENGTH];
    int powerUp;
    COUNTER counters[COUNTERS];
} MODULE;

static MODULE modules[MAX_MODULES];
static int moduleCount = -1;

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

static void init(void)
{
    const char *setting = getenv("PDMIR_STUB_MODULES");
    char list[256];
    snprintf(list, sizeof list, "%s", setting && *setting ? setting : "1");
    moduleCount = 0;
    for (char *sn = strtok(list, ", "); sn && moduleCount < MAX_MODULES; sn = strtok(NULL, ", "))
    {
        MODULE *m = &modules[moduleCount++];
        MODULECONFIG config = { 3000, 1, 1000, 0, 0, 0, 0, -250, 0, 25, 1000000, 10, 0, 1,
                                0, 0, 0, 0, 0, 0, 1000, { 0, 0, 0, 0, 0 } };
        MODULESTATUS status = { 1, 1, 1, 1, 1, 0 };
        MODULEINFO info = { (uint16_t)atoi(sn), 3, "FREE_25u", "1.0.0", "A", "1.0.0", "A" };
        m->config = config;
        m->status = status;
        m->info = info;
        for (int c = 0; c < COUNTERS; c++)
        {
            m->counters[c].last = now();
        }
    }
}

static MODULE *find(uint16_t sn)
{
    if (moduleCount < 0)
    {
        init();
    }
    for (int i = 0; i < moduleCount; i++)
    {
        if (modules[i].info.SN == sn)
        {
            return &modules[i];
        }
    }
    return NULL;
}

static MODULE *opened(uint16_t sn)
{
    MODULE *m = find(sn);
    return m && m->open ? m : NULL;
}

static int check(int64_t value, int64_t min, int64_t max, int isEnum)
{
    if (value >= min && value <= max)
    {
        return RESULT_OK;
    }
    if (isEnum)
    {
        return RESULT_DATA_ERROR;
    }
    return value > max ? RESULT_DATA_OUT_LIMIT_HIGH : RESULT_DATA_OUT_LIMIT_LOW;
}

int getSDKVersion(char *text, int length)
{
    snprintf(text, length, "PDM-IR stand-in 1.0.0");
    return RESULT_OK;
}

/* On entry *count is the room in list; on return the number of serials written. */
int searchDevices(uint16_t *list, int *count)
{
    find(0);
    int n = 0;
    for (; n < moduleCount && n < *count; n++)
    {
        list[n] = modules[n].info.SN;
    }
    *count = n;
    return RESULT_OK;
}

int openCommunication(uint16_t sn)
{
    MODULE *m = find(sn);
    if (!m)
    {
        return RESULT_ERROR_COMMUNICATION;
    }
    m->open = 1;
    return RESULT_OK;
}

int closeCommunication(uint16_t sn)
{
    MODULE *m = opened(sn);
    if (!m)
    {
        return RESULT_ERROR_COMMUNICATION;
    }
    m->open = 0;
    return RESULT_OK;
}

#define COPY_OUT(NAME, TYPE, FIELD) \
    int NAME(uint16_t sn, TYPE *value) \
    { \
        MODULE *m = opened(sn); \
        if (!m) \
        { \
            return RESULT_ERROR_COMMUNICATION; \
        } \
        *value = m->FIELD; \
        return RESULT_OK; \
    }

COPY_OUT(getCurrentConfig, MODULECONFIG, config)
COPY_OUT(getModuleStatus, MODULESTATUS, status)
COPY_OUT(getModuleInfo, MODULEINFO, info)

/* set and get of one configuration field; a value outside MIN..MAX is refused. */
#define CONFIG_FIELD(NAME, FIELD, TYPE, MIN, MAX, IS_ENUM) \
    int set##NAME(uint16_t sn, TYPE value) \
    { \
        MODULE *m = opened(sn); \
        int result = m ? check(value, MIN, MAX, IS_ENUM) : RESULT_ERROR_COMMUNICATION; \
        if (result == RESULT_OK) \
        { \
            m->config.FIELD = value; \
        } \
        return result; \
    } \
    COPY_OUT(get##NAME, TYPE, config.FIELD)

CONFIG_FIELD(Amplitude, Amplitude, uint16_t, 2000, 8000, 0)
CONFIG_FIELD(Temperature, Temperature, int32_t, 0, 3, 1)
CONFIG_FIELD(Frequency, Frequency, uint32_t, 0, UINT32_MAX, 0)
CONFIG_FIELD(DelayTriggerInternal, DelayTriggerInternal, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(DelayTriggerIn, DelayTriggerIn, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(DelayAuxIn, DelayAuxIn, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(DelayTTLOut, DelayTtlOut, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(DelayNIMOut, DelayNimOut, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(DelayGate, DelayGate, uint8_t, 0, UINT8_MAX, 0)
CONFIG_FIELD(TriggerInTh, TriggerInTh, int16_t, INT16_MIN, INT16_MAX, 0)
CONFIG_FIELD(AuxInTh, AuxInTh, int16_t, INT16_MIN, INT16_MAX, 0)
CONFIG_FIELD(TriggerEdge, TriggerEdge, int32_t, 0, 1, 1)
CONFIG_FIELD(TTLOut, TtlOut, int32_t, 0, 5, 1)
CONFIG_FIELD(NIMOut, NimOut, int32_t, 0, 5, 1)
CONFIG_FIELD(TriggerFunction, TriggerFunction, int32_t, 0, 25, 1)
CONFIG_FIELD(GateMode, GateMode, int32_t, 0, 1, 1)
CONFIG_FIELD(GateShape, GateShape, int32_t, 0, 2, 1)
CONFIG_FIELD(Ton, Ton, uint32_t, 0, UINT32_MAX, 0)
CONFIG_FIELD(CounterIntegrationTime, CounterIntegrationTime, uint16_t, 1, UINT16_MAX, 0)

int setHoldOff(uint16_t sn, uint32_t value, int32_t type)
{
    MODULE *m = opened(sn);
    int result = m ? check(type, 0, 1, 1) : RESULT_ERROR_COMMUNICATION;
    if (result == RESULT_OK)
    {
        m->config.HoldOff = value;
        m->config.holdOffLevel = type;
    }
    return result;
}

int getHoldOff(uint16_t sn, uint32_t *value, int32_t *type)
{
    MODULE *m = opened(sn);
    if (!m)
    {
        return RESULT_ERROR_COMMUNICATION;
    }
    *value = m->config.HoldOff;
    *type = m->config.holdOffLevel;
    return RESULT_OK;
}

int setModuleOnOff(uint16_t sn, int32_t on)
{
    MODULE *m = opened(sn);
    if (!m)
    {
        return RESULT_ERROR_COMMUNICATION;
    }
    m->status.moduleStatus = on ? 1 : 0;
    m->status.spadStatus = m->status.moduleStatus;
    return RESULT_OK;
}

/* Counts of one integration time, from the configuration: nothing is wired to Trigger In and
   Aux In, the valid gates follow the internal trigger when it drives the gate, and the SPAD
   fires on a share of the gates that grows with the amplitude while the module is on. */
static uint32_t counts(MODULE *m, int counter)
{
    MODULECONFIG *c = &m->config;
    uint64_t internal = (uint64_t)c->Frequency * c->CounterIntegrationTime / 1000;
    uint64_t gates = c->GateMode == 0 ? internal : 0;
    switch (counter)
    {
        case INTERNALTRIGGER:
            return (uint32_t)internal;
        case VALIDGATE:
            return (uint32_t)gates;
        case AVALANCHE:
            return (uint32_t)(m->status.moduleStatus ? gates * c->Amplitude / 200000 : 0);
        default:
            return 0;
    }
}

/* Fills one ring slot for each integration time elapsed since the last one. */
static void fill(MODULE *m, int counter)
{
    COUNTER *k = &m->counters[counter];
    double period = m->config.CounterIntegrationTime, t = now();
    if (m->config.CounterStatus[counter] == 0)
    {
        k->last = t;
        return;
    }
    long elapsed = (long)((t - k->last) / period);
    if (elapsed > RING)
    {
        /* slots older than the ring holds are skipped, but the index still moves past them */
        k->index = (uint8_t)((k->index + elapsed - RING) % RING);
        k->last += (elapsed - RING) * period;
    }
    while (t - k->last >= period)
    {
        k->index = (k->index + 1) % RING;
        k->values[k->index] = counts(m, counter);
        k->last += period;
    }
}

static int counterEnable(uint16_t sn, int counter, int32_t status)
{
    MODULE *m = opened(sn);
    int result = m ? check(status, 0, 2, 1) : RESULT_ERROR_COMMUNICATION;
    if (result == RESULT_OK)
    {
        fill(m, counter);
        m->config.CounterStatus[counter] = status;
    }
    return result;
}

/* last: the newest slot and its index; otherwise the slot at *index. */
static int counterValue(uint16_t sn, int counter, uint8_t *index, uint32_t *value, int last)
{
    MODULE *m = opened(sn);
    if (!m)
    {
        return RESULT_ERROR_COMMUNICATION;
    }
    if (!last && *index >= RING)
    {
        return RESULT_DATA_ERROR;
    }
    fill(m, counter);
    if (last)
    {
        *index = m->counters[counter].index;
    }
    *value = m->counters[counter].values[*index];
    return RESULT_OK;
}

#define COUNTER_FUNCTIONS(NAME, COUNTER) \
    int setCounter##NAME##Enable(uint16_t sn, int32_t status) \
    { \
        return counterEnable(sn, COUNTER, status); \
    } \
    int getCounter##NAME##LastValue(uint16_t sn, uint8_t *index, uint32_t *value) \
    { \
        return counterValue(sn, COUNTER, index, value, 1); \
    } \
    int getCounter##NAME##ValueAtIndex(uint16_t sn, uint8_t *index, uint32_t *value) \
    { \
        return counterValue(sn, COUNTER, index, value, 0); \
    }

COUNTER_FUNCTIONS(Avalanche, AVALANCHE)
COUNTER_FUNCTIONS(ValidGate, VALIDGATE)
COUNTER_FUNCTIONS(AuxIn, AUXIN)
COUNTER_FUNCTIONS(TriggerIn, TRIGGERIN)
COUNTER_FUNCTIONS(InternalTrigger, INTERNALTRIGGER)

/* Configuration slots 1 to 10; an empty slot can't be read, loaded or set for power-up. */
static MODULE *slot(uint16_t sn, int index, int mustBeUsed, int *result)
{
    MODULE *m = opened(sn);
    *result = m ? check(index, 1, SLOTS, 0) : RESULT_ERROR_COMMUNICATION;
    if (*result == RESULT_OK && mustBeUsed && !m->used[index])
    {
        *result = RESULT_DATA_ERROR;
    }
    return *result == RESULT_OK ? m : NULL;
}

int saveCurrentConfig(uint16_t sn, int32_t index, const char *name)
{
    int result;
    MODULE *m = slot(sn, index, 0, &result);
    if (m)
    {
        m->slots[index] = m->config;
        snprintf(m->names[index], NAME_LENGTH, "%s", name ? name : "");
        m->used[index] = 1;
    }
    return result;
}

int getConfigX(uint16_t sn, int32_t *index, MODULECONFIG *config, char *name, int length)
{
    int result;
    MODULE *m = slot(sn, *index, 1, &result);
    if (m)
    {
        *config = m->slots[*index];
        snprintf(name, length, "%s", m->names[*index]);
    }
    return result;
}

int loadConfig(uint16_t sn, int16_t index)
{
    int result;
    MODULE *m = slot(sn, index, 1, &result);
    if (m)
    {
        m->config = m->slots[index];
    }
    return result;
}

int deleteConfig(uint16_t sn, int16_t index)
{
    int result;
    MODULE *m = slot(sn, index, 1, &result);
    if (m)
    {
        m->used[index] = 0;
        if (m->powerUp == index)
        {
            m->powerUp = 0;
        }
    }
    return result;
}

int setConfigPowerUp(uint16_t sn, int16_t index)
{
    int result;
    MODULE *m = slot(sn, index, 1, &result);
    if (m)
    {
        m->powerUp = index;
    }
    return result;
}

/* One line for each error bit 0 to 23 that is set, naming its area. */
int errorTranslator(uint32_t error, char *text, int length)
{
    int used = 0;
    text[0] = '\0';
    for (int bit = 0; bit < 24 && used < length; bit++)
    {
        if (error & (1U << bit))
        {
            const char *area = bit == 9 || bit == 10 ? "temperature"
                : bit == 12 ? "warm-up"
                : bit == 4 || bit == 5 || bit == 22 || bit == 23 ? "SPAD"
                : bit == 15 || bit == 16 ? "gate" : "other";
            used += snprintf(text + used, length - used, "error bit %d: %s\n", bit, area);
        }
    }
    return RESULT_OK;
}
