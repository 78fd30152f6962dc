using UnityEngine;

/// <summary>
/// Probability roulette. Takes an array of integers or floating point numbers, and returns a randomly selected index, using weighted probability.
/// </summary>
public class PropRoulette {
	/// <summary>
	/// Performs a weighted roulette spin, using the provided integer array of weights, i.e. "1, 1, 2, 0", and returns a randomly selected index.
	/// The higher the value, the higher the probability of being selected.
	/// </summary>
	/// <param name="entries">Integer array of entries, representing relative weighted values.</param>
	/// <returns>Index of the randomly selected array entry. Higher values are more likely to be selected.</returns>
	public static int Spin(int[] entries) {
		int i;
		
		// Determine the max value of the array so we can scale our result
		float max = 0f;
		for (i=0; i<entries.Length; i++) {
			max += entries[i];
		}
		
		// Perform the spin
		int target = 0;
		float check = 0f;
		// The spin is not rounded, as for float weights. With weights 1, 1, 2 the total is 4, so a
		// spin of 1.5 passes index 0 (1) and lands on index 1 (2).
		float spin = Random.value*max;
		for (i=0; i<entries.Length; i++) {
			check += entries[i];
			// The first index whose running total reaches the spin is chosen. If none reaches it,
			// or the array is empty, index 0 is returned.
			if (check >= spin) {
				target = i;
				break;
			}
		}
		
		return target;
	}

	/// <summary>
	/// Performs a weighted roulette spin, using the provided floating point array of weights, i.e. "0.1f, 0.1f, 0.5f, 0f", and returns a randomly selected index.
	/// The higher the value, the higher the probability of being selected.
	/// </summary>
	/// <param name="entries">Floating point array of entries, representing relative weighted values.</param>
	/// <returns>Index of the randomly selected array entry. Higher values are more likely to be selected.</returns>
	public static int Spin(float[] entries) {
		int i;
		
		// Determine the max value of the array so we can scale our result
		float max = 0f;
		for (i=0; i<entries.Length; i++) {
			max += entries[i];
		}
		
		// Perform the spin
		int target = 0;
		float check = 0f;
		// Float weights are not rounded. With 0.1, 0.1, 0.5 a spin of 0.15 passes index 0 (0.1)
		// and lands on index 1 (0.2).
		float spin = Random.value*max;
		for (i=0; i<entries.Length; i++) {
			check += entries[i];
			if (check >= spin) {
				target = i;
				break;
			}
		}
		
		return target;
	}
}
