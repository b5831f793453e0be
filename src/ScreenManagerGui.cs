/*
 * Broadcasts a GUI matrix to this object's ChangeGuiMatrix methods, if any exist.
 */
using UnityEngine;

[System.Serializable]
public class ScreenManagerGui : MonoBehaviour {
	public void ChangeMatrix(Matrix4x4 theGuiMatrix) {
		SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
	}
}
