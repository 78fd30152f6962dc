/*
 * One kerning pair parsed from space-separated key=value tokens: "first=65 second=86 amount=-2"
 * sets First 65, Second 86 and Amount -2, and other keys are ignored.
 */
using UnityEngine;
using System;

public class Prop_Kerning
{	
	public int first;
	public int second;
	public int amount;	
	
	[SerializeField]
	protected int _first;
	[SerializeField]
	protected int _second;
	[SerializeField]
	protected int _amount;
	
	public Prop_Kerning () {}
	
	public Prop_Kerning (string data) {		
		string[] properties = data.Split(' ');
		
		foreach (string pair in properties) {			
				if (pair.StartsWith("first=")) {
						// Convert.ToInt32 throws on a value that is not a whole number; a missing
						// key leaves its value at 0.
						First = Convert.ToInt32(GetPropertyValue(pair));
				} else if (pair.StartsWith("second=")) {
						Second = Convert.ToInt32(GetPropertyValue(pair));
				}
				else if (pair.StartsWith ("amount=")) {
						Amount = Convert.ToInt32(GetPropertyValue(pair));
				}		
		}
	}	

	public int First {
			get { return first; }
			set { 
					_first = value;
					first = value;
			}		
	}
	
	public int Second {
			get { return second; }
			set { 
					_second = value; 
					second = value;
			}		
	}
	
	public int Amount {
			get { return amount; }
			set { 
					_amount = value; 
					amount = value;
			}
	}

	/// <summary>
	/// Returns the text after the first '='.
	/// </summary>
	string GetPropertyValue (string pair) {         
            string[] values = pair.Split (new char[] {'='});
            return values[1];
    }
	    
	public override string ToString ()
	{
			return string.Format ("[Prop_Kerning] first={0}, second={1}, amount={2}", First, Second, Amount);
	}

}
