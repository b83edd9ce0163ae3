/*
 * Shows 3, 2, 1 on a label one second apart with a sound each, then clears it and starts the race.
 */
using UnityEngine;
using System.Collections;

public class CountingBeforStart : MonoBehaviour
{
    public UILabel countLabel;

    public void StartCounting()
    {
        StartCoroutine(Counting());
    }

    IEnumerator Counting()
    {
        for (int i = 3; i > 0; i--)
        {
            countLabel.text = i.ToString();
            Managers.Audio.Play("countDown");
            yield return new WaitForSeconds(1f);
        }
        countLabel.text = "";
        Managers.Race.StartGame();
    }
}
