/*
 * Manual test for number display: parses two input fields as doubles, adds them, and shows the sum
 * both through Utils.ShowDoubleInShortString and in full.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Telvano.TapHero;

public class testDoubles : MonoBehaviour
{
    public double a, b, c;
    public InputField ain, bin;
    public Text cout, dout;

    public void suma()
    {
        a = Convert.ToDouble(ain.text);
        b = Convert.ToDouble(bin.text);
        c = a + b;
        cout.text = Utils.ShowDoubleInShortString(c);
        dout.text = c.ToString();
    }

    public void sumadit()
    {
        a = Convert.ToDouble(ain.text);
        b = Convert.ToDouble(bin.text);
        c = a + b;
        cout.text = Utils.ShowDoubleInShortString(c);
        dout.text = c.ToString();
        // Writing the sum back into the first field makes repeated calls accumulate.
        ain.text = c.ToString();
    }


}
