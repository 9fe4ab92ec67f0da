/*
 * Sets up the language manager, then its sounds and strings, on Awake.
 */
using UnityEngine;
using Model;

public class InitModel : MonoBehaviour
{
    void Awake()
    {
        MultilanguageManager.Init(null);
        MultilanguageSounds.Init();
        MultilanguageStrings.Init();
    }
}
