using UnityEngine;

public class CommonBottomBtnScript : MonoBehaviour {

	//=============================================
	// Use this for initialization
	void Start () {
	
	}
	
	//=============================================
	// Update is called once per frame
	void Update () {
	
	}

    public void OnBtn()
    {
        gameObject.SetActive(true);
    }

    public void OffBtn()
    {
        // Hides its children too; afterwards only another object's code can call OnBtn.
        gameObject.SetActive(false);
    }
}
