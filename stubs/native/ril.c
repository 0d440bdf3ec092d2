/* Stands in for the phone's radio interface layer (ril.dll). The serving cell comes from
   RIL_CELL="mcc,mnc,lac,cellid"; without it the result callback gets no data. The result is
   delivered synchronously, inside RIL_GetCellTowerInfo. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define RIL_RESULT_OK 1
#define RIL_RESULT_ERROR 3
/* dwParams bits: country code, network code, area code, cell id are filled */
#define CTI_PARAMS 0xf

typedef void (*ResultCallback)(uint32_t resultCode, int32_t hrCommandId, const void *pData, uint32_t cbData, void *userParam);
typedef void (*NotifyCallback)(uint32_t notifyCode, const void *pData, uint32_t cbData, void *userParam);

typedef struct {
	uint32_t cbSize, dwParams, dwMobileCountryCode, dwMobileNetworkCode, dwLocationAreaCode,
		dwCellID, dwBaseStationID, dwBroadcastControlChannel, dwRxLevel, dwRxLevelFull,
		dwRxLevelSub, dwRxQuality, dwRxQualityFull, dwRxQualitySub, dwIdleTimeSlot,
		dwTimingAdvance, dwGPRSCellID, dwGPRSBaseStationID, dwNumBCCH;
} CellTowerInfo;

typedef struct {
	ResultCallback result;
	void *userParam;
	int32_t lastCommand;
} Ril;

int32_t RIL_Initialize(uint32_t index, ResultCallback resultCallback, NotifyCallback notifyCallback,
	uint32_t notificationFlags, void *userParam, Ril **ril)
{
	*ril = calloc(1, sizeof(Ril));
	(*ril)->result = resultCallback;
	(*ril)->userParam = userParam;
	return 0;
}

int32_t RIL_GetCellTowerInfo(Ril *ril)
{
	CellTowerInfo info = { sizeof(CellTowerInfo), CTI_PARAMS };
	const char *cell = getenv("RIL_CELL");
	int32_t command = ++ril->lastCommand;

	if (cell && sscanf(cell, "%u,%u,%u,%u", &info.dwMobileCountryCode, &info.dwMobileNetworkCode,
			&info.dwLocationAreaCode, &info.dwCellID) == 4)
		ril->result(RIL_RESULT_OK, command, &info, sizeof(info), ril->userParam);
	else
		ril->result(RIL_RESULT_ERROR, command, NULL, 0, ril->userParam);
	return command;
}

int32_t RIL_Deinitialize(Ril *ril)
{
	free(ril);
	return 0;
}
