/*
 * Holds one public integer and one public string on its GameObject.
 */
using UnityEngine;

public class UIData : MonoBehaviour {

    public int _num_data;
    public string _str_data;

}
