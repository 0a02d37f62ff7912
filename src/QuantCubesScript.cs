/*
 * Counts Cube, Drop and Block colliders overlapping this trigger. When the count falls to zero and
 * stays there for 0.15 s, CreateCube spawns one object one unit above. That object is either a
 * queued drop from LevelManager or a number or sign block chosen from CubesManager's lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuantCubesScript : MonoBehaviour {

	private int numCollisions = 0;
	private Rigidbody2D rb2D;

	#region feijão com arroz

	void Start () {

		rb2D = GetComponent<Rigidbody2D>();

		StartCoroutine (EnableRigidBody());
	}

	/// <summary>
	/// Turns on physics simulation two seconds after Start.
	/// </summary>
	IEnumerator EnableRigidBody(){
		yield return new WaitForSeconds(2);
		rb2D.simulated = true;
	}

	public int GetNumCollisions(){
		return numCollisions;
	}

	public void SetNumCollisions (int num){
		numCollisions = num;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Cube") || other.CompareTag("Drop") || other.CompareTag("Block")){
			numCollisions++;
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if(other.CompareTag("Cube") || other.CompareTag("Drop") || other.CompareTag("Block")){

			numCollisions--;

			// The clamp stops unmatched exits from driving the count below zero.
			if(numCollisions < 0) numCollisions = 0;

			if(numCollisions == 0){
				StartCoroutine (VerifySituation());
			}
		}
	}

	IEnumerator VerifySituation(){
		// The delay lets a cube that slides in right after an exit restore the count, so no spawn
		// happens.
		yield return new WaitForSeconds(0.15f);

		//Se nao tiver colisao nenhuma depois desse tempo, entao eh pq tem um cubo faltando
		if(numCollisions == 0){
			CreateCube();
		}
	}

	#endregion

	void CreateCube(){

		// A drop comes only when drops remain and the cubesBetweenNow gap has run out, and it
		// resets that gap.
		if(LevelManager.lm.objectsToDrop > 0 && LevelManager.lm.cubesBetweenNow <= 0){
			LevelManager.lm.objectsToDrop--;

			Instantiate (LevelManager.lm.cubeDrop, transform.position + new Vector3(0, 1f, 0), transform.rotation);

			LevelManager.lm.cubesBetweenNow = LevelManager.lm.cubesBetweenDrop; //Reseta pra proxima
		} else {

			int diffProb = (CubesManager.cm.diff - CubesManager.cm.diffBase)/2;

			// Random.Range on ints gives 1 to 9. With diff 6, diffBase 2 and probabilityNumbers 7,
			// diffProb is 2, so a roll of 5 or less makes a number block.
			if(Random.Range(1, 10) <= CubesManager.cm.probabilityNumbers - diffProb){

				int maxNum = 99;

				if(Random.Range (1, 10) < GameManager.gm.difficulty){
					// Difficulty 5 gives 99 × 5 × 0.1 = 49.5, truncated to 49.
					maxNum = (int)(maxNum * GameManager.gm.difficulty * 0.1f);
				}

				//Num do bloco
				int indiceNumber = CubesManager.cm.GetIndiceOfListNumber(maxNum);

				GameObject block = Instantiate(CubesManager.cm.blockNumbers[0], transform.position + new Vector3(0, 1f, 0), transform.rotation);
				block.GetComponent<CubeScript>().value = CubesManager.cm.listNumber[indiceNumber];
				block.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = CubesManager.cm.listNumber[indiceNumber] + "";

				// Number blocks raise diff and sign blocks lower it, which shifts the next roll's
				// odds.
				CubesManager.cm.diff++;

			} else {
				//Usar a lista de sinais
				Instantiate (CubesManager.cm.blockSigns[CubesManager.cm.listSign[Random.Range(0, CubesManager.cm.listSign.Count)]], transform.position + new Vector3(0, 1f, 0), transform.rotation);

				CubesManager.cm.diff--;
			}
		}
	}
}
