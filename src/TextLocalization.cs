/*
 * Sets a sibling TextMesh and UI Text, if present, to the prefix plus Loc.Get(local_id) plus the
 * suffix, optionally upper-cased. It does this at Start and again whenever Loc.DefaultLanguage
 * differs from the language last applied.
 */
using UnityEngine;

public class TextLocalization : MonoBehaviour {
	public string local_id;
	private SystemLanguage lang;
	public string addBeforeText;
	public string addAfterText;
	public bool isUpperText = false;

	void Start(){
		// Literal \n sequences in the prefix and suffix become newlines once here, and Update
		// reuses the converted strings.
		if (addAfterText != null)
			addAfterText = addAfterText.Replace ("\\n", "\n");
		if (addBeforeText != null)
			addBeforeText = addBeforeText.Replace ("\\n", "\n");

		if (GetComponent<TextMesh> () != null) {
			GetComponent<TextMesh>().text = addBeforeText + Loc.Get(local_id)+addAfterText;
		}
		if (GetComponent<UnityEngine.UI.Text> () != null) {
			GetComponent<UnityEngine.UI.Text>().text =  addBeforeText + Loc.Get(local_id)+addAfterText;
		}
		// Upper-casing covers the whole text, prefix and suffix included.
		if (isUpperText) {
			if (GetComponent<TextMesh> () != null) {
				GetComponent<TextMesh>().text = GetComponent<TextMesh>().text.ToUpper();
			}
			if (GetComponent<UnityEngine.UI.Text> () != null) {
				GetComponent<UnityEngine.UI.Text>().text = GetComponent<UnityEngine.UI.Text>().text.ToUpper();
			}
		}

		// Recorded after the text is set, so the first Update finds no change and skips
		// relabelling.
		lang = Loc.DefaultLanguage;
	}

	void Update(){
		// The getter is read every frame, so assigning Loc.DefaultLanguage anywhere relabels these
		// components on the next frame.
		if (Loc.DefaultLanguage != lang) {
			lang = Loc.DefaultLanguage;
			if (GetComponent<TextMesh> () != null) {
				GetComponent<TextMesh>().text = addBeforeText + Loc.Get(local_id)+addAfterText;
			}
			if (GetComponent<UnityEngine.UI.Text> () != null) {
				GetComponent<UnityEngine.UI.Text>().text =  addBeforeText + Loc.Get(local_id)+addAfterText;
			}
			if (isUpperText) {
				if (GetComponent<TextMesh> () != null) {
					GetComponent<TextMesh>().text = GetComponent<TextMesh>().text.ToUpper();
				}
				if (GetComponent<UnityEngine.UI.Text> () != null) {
					GetComponent<UnityEngine.UI.Text>().text = GetComponent<UnityEngine.UI.Text>().text.ToUpper();
				}
			}
		}
	}
}
