using UnityEngine;

public class PrefabMiniGameChip : MonoBehaviour {

	public MiniGameManager MiniGameManager;
	public GameObject objChipEffect;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickChip() {
		MiniGameManager.OnClickedChip(this.gameObject);
	}

	/// <summary>
	/// The effect object is the only selection state kept here; the manager decides which chip is
	/// selected.
	/// </summary>
	public void SelectChip() {
		objChipEffect.SetActive(true);
	}

	public void DeSelectChip() {
		objChipEffect.SetActive(false);
	}
}
