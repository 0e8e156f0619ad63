/*
 * Holds inspector pairs of a level and an input sequence string, which defaults to "LRLR".
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectSecret : MonoBehaviour
{
    [SerializeField]
    List<SecretElement> secretList = new List<SecretElement>();

    [System.Serializable]
    public class SecretElement
    {
        public GameLevel level;
        public string sequence = "LRLR";
    }
}
