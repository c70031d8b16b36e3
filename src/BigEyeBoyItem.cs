/*
 * Colors one cell's center sprite: a true result makes it red, and false makes it blue.
 */
using UnityEngine;

public class BigEyeBoyItem : MonoBehaviour {

    public UISprite center;

    public BigEyeBoyItem() {

    }

    public void SetItem(bool resultTF) {
        if (resultTF) {
            center.color = new Color(1, 0, 0);
        }
        else {
            center.color = new Color(0f, 0.35686275f, 0.89411765f);
        }
    }
}
