/*
 * Moves a marker sideways toward the current target number while transfer cubes strike it. Each
 * Transfer collider that enters the trigger is destroyed. Its value changes the remaining count
 * shown in the text and shifts targetPos by value times dist. Move then slides the marker after
 * it. Values queued through SetResults feed resCurrent. When resCurrent reaches zero, Move hands
 * the finished value to LevelManager.UpdateResultTarget: status 2 re-runs Init for the next
 * objective, and status 1 blinks off one base.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PositionTargetScript : MonoBehaviour {

	/// <summary>
	/// World units per unit of value. For a target of 10 it is 0.15, so the marker starts 1.5 left.
	/// For 40 it is 3/40 = 0.075, so covering 40 moves exactly 3.
	/// </summary>
	private float dist;

	public Transform targetPos; //Posição que a ponta da text deverá ir
	public Transform positionResult; //Posição do resultado target - na cena
	private Text resultText;


	public float maxPos = 99999;
	public float minPos = -99999;

	/// <summary>
	/// Holds the nonzero values passed to SetResults; the head is the result currently being
	/// consumed.
	/// </summary>
	public Queue results = new Queue();

	public int resCurrent; //Atualizado no script de transferência
	private int resLevelManager; //numberObjectives
	public int resSignal; //sinal que está vindo

	public Transform prBases;
	private Coroutine moveCoroutine;

	void Start () {

		// With no objectives the whole parent is hidden and Init is never scheduled.
		if(LevelManager.lm.numberObjectives == 0){
			transform.parent.gameObject.SetActive(false);
			return;
		}

		resultText = transform.GetChild(0).gameObject.GetComponent<Text>();

		resSignal = 1;

		for(int j = 0; j < LevelManager.lm.numberObjectives; j++){
			prBases.GetChild(j).gameObject.SetActive(true);
		}

		//Recebe no inicio o valor do primeiro alvo
		Invoke ("Init", 0.3f);
	}

	void Init(){

		int numObjectives = LevelManager.lm.numberObjectives;

		// Only blinks a base when fewer objectives than bases remain.
		if(numObjectives < prBases.childCount && numObjectives >= 1) StartCoroutine (RemovePRBase (prBases, numObjectives));

		// Indexing by numObjectives - 1 needs at least one objective.
		resLevelManager = LevelManager.lm.resultTarget[numObjectives - 1];
		resultText.text = resLevelManager + "";

		StartCoroutine (NewNumberTargetText(resultText));
		transform.position = positionResult.position;

		if(resLevelManager <= 20){ //EM 10 eh o ultimo gol - em 20 desgruda
			dist = 0.15f;
			transform.Translate(-dist * resLevelManager, 0.14f, 0);
		} else {
			dist = 3f/LevelManager.lm.resultTarget[LevelManager.lm.numberObjectives - 1];
			transform.Translate(-3, 0.14f, 0);
		}

		// Starting targetPos at the marker makes later hits relative shifts.
		targetPos.position = transform.position;
	}

	IEnumerator RemovePRBase(Transform prBs, int indice){
		float timeDuration = 1.5f;
		bool state = true;

		// Toggles every 0.1 s for 1.5 s, about 15 flips, then leaves the base off.
		while(timeDuration > 0){
			prBs.GetChild(indice).gameObject.SetActive(state);
			state = !state;
			timeDuration-= 0.1f;
			yield return new WaitForSeconds(0.1f);	
		}

		prBs.GetChild(indice).gameObject.SetActive(false);
	}

	IEnumerator NewNumberTargetText(Text t){
		t.fontSize = 140;
		// Drops 3 per step from 140 until 38, about 34 steps, then settles on 40, or 34 for
		// three-digit targets.
		while (t.fontSize > 40) {
			t.fontSize -= 3;
			yield return new WaitForSeconds(0.0166f);
		}

		if(resLevelManager >= 100){
			t.fontSize = 34;
		} else {
			t.fontSize = 40;
		}
	}

	public void SetResults (int r){
		// resCurrent is seeded only when nothing is queued; a zero sets it but is not queued.
		if(results.Count == 0) resCurrent = r;
		if(r != 0) results.Enqueue(r);
	}

	void OnTriggerEnter2D(Collider2D other) {

		if(other.CompareTag("Transfer")){

			resSignal = other.gameObject.GetComponent<CubeTransfer1Script>().signal; //Só pra redundância
			int value = other.gameObject.GetComponent<CubeTransfer1Script>().value;
			Destroy(other.gameObject);

			if(LevelManager.lm.numberObjectives > 0){
				resCurrent -= value;
				if(resSignal > 0){
					resLevelManager -= value;
				} else {
					resLevelManager += value;
				}
				
				resultText.text = Mathf.Abs(resLevelManager) + "";
				// Example: value 5, signal 1, dist 0.15 shifts the target 0.75 right.
				targetPos.Translate(resSignal * value * dist, 0, 0);
				
				// Restarting keeps only one Move coroutine steering the marker.
				if(moveCoroutine != null) StopCoroutine(moveCoroutine);
				moveCoroutine = StartCoroutine(Move());
			}
		}
	}

	public IEnumerator Move(){

		while (true) {
			if(resSignal > 0){

				if(transform.position.x >= targetPos.position.x || transform.position.x >= maxPos){
					break;
				}

			} else {
				
				if(transform.position.x <= targetPos.position.x || transform.position.x <= minPos){
					break;
				}

			}

			// Moves 2 units per second toward the target, stopping at targetPos or maxPos/minPos.
			transform.Translate(resSignal * Time.deltaTime * 2, 0, 0);

			yield return new WaitForSeconds(Time.deltaTime);
		}

		if(resCurrent <= 0){ //Já negativou, faz a transfer da velha, teria que pegar outro numero, caso exista

			int status = 0;
			// With an empty queue, status stays 0 and nothing is reported.
			if(results.Count > 0) status = LevelManager.lm.UpdateResultTarget((int)results.Dequeue());

			if(status == 2){ //Passou de fase
				Invoke("Init", 1); //Troca de objetivo
			} else if(status == 1){ //Fez gol
				StartCoroutine (RemovePRBase (prBases, LevelManager.lm.numberObjectives));
			} 

			// Adds the next value onto any overshoot: resCurrent -2 and next 7 gives 5.
			if(results.Count > 0) resCurrent += (int)results.Peek();
		}
	}
}
