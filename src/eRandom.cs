/*
 * Wraps UnityEngine.Random. Initialize fixes the seed so the sequence repeats, and MakeRandom
 * reseeds it from the frame count.
 */
using System.Collections.Generic;

public static class eRandom  {
	private static int result;
	private static bool isRandom = true;
	
	public static void Initialize(int seed) {
		result=seed;
		UnityEngine.Random.seed = seed;
		isRandom=false;
	}
	
	public static void MakeRandom(bool random) {
		isRandom=random;
		UnityEngine.Random.seed = UnityEngine.Time.frameCount;
	}
	
	// 0-999 range, int
	public static int Range1000() {
		result = UnityEngine.Random.Range(0, 1000);
		return result;
	}
	
	// float, between min and max
	public static float Range(float min, float max) {
		// The integer draw is scaled into the range. With min 2, max 4 and a draw of 50000, the
		// result is 0.5×2+2 = 3. The top of the range is never returned.
		result = UnityEngine.Random.Range(0, 100000);
		float fResult = ((result*1f)/100000.0f)*(max-min)+min;
		return fResult;
	}
	
	// makelist of float using min, max, and length: (chickenTimers... easeCycleTimes...)
	public static List<float> MakeList(float min, float max, int length) {
		List<float> list = new List<float>();
		for (int i=0; i<length; i++) {
			result = UnityEngine.Random.Range(0, 100000);
			list.Add( ((result*1f)/100000.0f)*(max-min)+min );
		}
		return list;
	}
}
