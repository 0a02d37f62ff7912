/*
 * Shows LevelManager.lm.newAccount on this object's Text one space-separated word per second, then
 * enables startButton. Disabling the object calls LevelManager.lm.StartLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccountAnimation : MonoBehaviour
{
    public Button startButton;
    private string account;
    private Text textAccount;

    private void OnEnable()
    {
        textAccount = GetComponent<Text>();
        account = LevelManager.lm.newAccount;
        StartCoroutine(WriteChars());
    }

    private void OnDisable()
    {
        LevelManager.lm.StartLevel();
    }

    private IEnumerator WriteChars()
    {
        // For "12 34 56" the first word shows at once and the rest one second apart, so the button
        // becomes clickable after 2 s.
        string[] numbers = account.Split(' ');
        textAccount.text = numbers[0];
        for (int i = 1; i < numbers.Length; i++)
        {
            yield return new WaitForSeconds(1.0f);
            textAccount.text += " " + numbers[i];
        }
        startButton.interactable = true;
    }
}
