/*
 * Setting value stores the number and writes it to the Text on the child named Value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextBehaviourScript : MonoBehaviour {
	Text valueText;

	float _value;
	public float value
	{
		get
		{
			return _value;
		}
		
		set
		{
			_value = value;
			setText(value);
		}
	}
	
	void setText(float v){
        valueText = transform.FindChild("Value").GetComponent<Text>();
        valueText.text = v.ToString();
	}
}
