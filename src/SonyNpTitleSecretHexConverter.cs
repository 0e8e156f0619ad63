/*
 * Turns inputString, a run of hex digits, into comma-separated 0x pairs. Example: "a1b2c3" appends
 * ",0xa1" at index 2, ",0xb2" at index 4, then ",0xc3" after the loop. Fewer than two characters
 * throws.
 */
using UnityEngine;
using System;

public class SonyNpTitleSecretHexConverter : MonoBehaviour {

    [SerializeField] string inputString; 

    // Use this for initialization
    void Start () {
        int appendChars = 0;
        String outputString = String.Empty;

        for (int index = 0; index < inputString.Length; index++) {
            if (appendChars % 2 == 0 && appendChars != 0) {
                outputString += ",0x" + inputString[index - 2] + inputString[index - 1];
            }
        
            appendChars++;
        }

        outputString += ",0x" + inputString[inputString.Length - 2] + inputString[inputString.Length - 1];
    }
}
