/* Stands in for ShowWindow and AlphaBlend of Windows CE's coredll.dll. The device's window
   manager and renderer are not rebuilt here, so both return success without drawing. */
#include <stdint.h>

typedef struct {
	uint8_t BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat;
} BlendFunction;

int ShowWindow(void *hWnd, int nCmdShow)
{
	return 1;
}

int AlphaBlend(void *hdcDest, int xDest, int yDest, int cxDest, int cyDest,
	void *hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction)
{
	return 1;
}
