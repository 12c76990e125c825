/*
 * Displays a point count as plain decimal text.
 */
using UnityEngine;

public class RookieIcon : MonoBehaviour {

    public TextMesh amountText;

    public void SetPoints(int amount) {
        amountText.text = amount.ToString();
    }
}
