/*
 * Resizes a row-major Color32 buffer with nearest-neighbour sampling, running as a Unity job.
 */
using UnityEngine;
using Unity.Collections;
using Unity.Jobs;

internal struct ScaleTextureJob : IJob {
    public NativeArray<Color32> source;
    public NativeArray<Color32> result;	
    public int srcWidth;
    public int srcHeight;
    public int resWidth;
    public int resHeight;

    // END PARAMS
    float u;
    float v;
    int xSrc;
    int ySrc;
    Color32 color;
    
    public void Execute() {
        for (int y = 0; y < resHeight; y++) {
			v = (float)y / resHeight;
			ySrc = (int)(v * srcHeight);

			for (int x = 0; x < resWidth; x++) {
				u = (float)x / resWidth;
				// Source indices are truncated, so shrinking a width of 4 to 2 maps x 0 and 1 to
				// source columns 0 and 2.
				xSrc = (int)(u * srcWidth);

				color = source[ySrc * srcWidth + xSrc];
                result[y * resWidth + x] = color;
			}
		}
    }
}
