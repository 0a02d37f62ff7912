using UnityEngine;
using UnityEngine.UI;

//Na compra a partir da moeda do jogador - gold / sapphiro
public class ProductScript : MonoBehaviour {

	public int productId;

	/// <summary>
	/// Stores this product's id and its sibling position on the root shop canvas so a later
	/// purchase knows which item was picked.
	/// </summary>
	public void SetIndice(){
		//Antes de dar dois cliques num produto - seta os ids
		transform.root.gameObject.GetComponent<CanvasShopScript>().productId = productId;
		transform.root.gameObject.GetComponent<CanvasShopScript>().indice = transform.GetSiblingIndex();
	}
}
