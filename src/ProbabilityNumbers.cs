/*
 * Holds a probability and a number, both public ints set by the constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class ProbabilityNumbers {

	public int probability;
	public int number;

	public ProbabilityNumbers(int prob, int num){
		probability = prob;
		number = num;
	}
}
