/*
 * Counts whole UTC seconds from a fixed epoch and gives absolute differences, so argument order
 * never changes an elapsed time.
 */
using System;
using UnityEngine;

public static class Epoch {
	public static Int32 Current() {
		DateTime EPOCH = new DateTime(2016, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (Int32)(System.DateTime.UtcNow - EPOCH).TotalSeconds;
	}

	public static Int32 SecondsElapsed(Int32 t1) {
		return Mathf.Abs(Current() - t1);
	}

	public static Int32 SecondsElapsed(Int32 t1, Int32 t2) {
		return Mathf.Abs(t1 - t2);
	}
}
