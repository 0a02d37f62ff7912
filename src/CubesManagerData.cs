/*
 * Serializable board settings: grid dimension, number and sign cube prefabs, limitCubesAccount and
 * three integer lists that start empty.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class CubesManagerData
{
	public int dimension;
	public int probalityNumbers;
	public GameObject[] blockNumbers;
	public GameObject[] blockSigns;
	public int limitCubesAccount;
	
	public List<int> listNumber = new List<int>();
	public List<int> listSign = new List<int>();
	public List<int> listProbabilities = new List<int>();
}
