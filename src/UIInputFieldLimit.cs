using UnityEngine;
using UnityEngine.UI;

public class UIInputFieldLimit : MonoBehaviour 
{
	public InputField ifield;
	public Text text;
	// Use this for initialization
	void Start () 
	{
		ifield.onValueChanged.AddListener(ValueChange);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void ValueChange(string value)
	{
		// Reads the field's own text rather than the passed value; both give the current character
		// count.
		text.text = (ifield.text.Length) + string.Empty;
	}
}
