using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Ending sequence: types the ending's line of dialogueStrings into iText[0], after 2 s clears it and
/// scrolls the credits, then 16 s later loads scene 0.
/// </summary>
public class SFB3RDGreets : MonoBehaviour
{
    public GameObject creditsPanel;
    public float secsBetweenCharacters = 0.15f;
    public Text[] iText;
    public string[] dialogueStrings;

    private float creditsSpeed = 80f;
    private bool canMove;
    Animator cupcakeAnim;

    // Start is called before the first frame update
    void Start()
    {
        cupcakeAnim = GetComponent<Animator>();
        // The game manager reports the ending reached; dialogueStrings holds a line for each ending.
        int endingIndex = GameManagerController.instance.SetEnding();
        StartCoroutine(ShowContent(dialogueStrings[endingIndex]));
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            // 80 units per second, about 1280 units over the 16 s before the scene changes.
            creditsPanel.transform.Translate(Vector3.up * Time.deltaTime * creditsSpeed);
        }
        
    }

    IEnumerator ShowContent(string stringToDisplay)
    {
        int stringLenght = stringToDisplay.Length;
        int currentCharacterIndex = 0;

        iText[0].text = "";
        while (currentCharacterIndex < stringLenght)
        {
            iText[0].text += stringToDisplay[currentCharacterIndex];

            currentCharacterIndex = currentCharacterIndex + 1;
            // No wait after the last character. With an empty string the loop never runs, so the
            // credits never start.
            if (currentCharacterIndex < stringLenght)
            {
                yield return new WaitForSeconds(secsBetweenCharacters);
            }
            else
            {
                cupcakeAnim.SetTrigger("EndDialogue");
                StartCoroutine(ShowCredits());
                break;
            }
        }
    }

    IEnumerator ShowCredits()
    {
        
        yield return new WaitForSeconds(2.0f);
        iText[0].text = "";
        canMove = true;
        StartCoroutine(Back2Start());
    }

    IEnumerator Back2Start()
    {
        yield return new WaitForSeconds(16.0f);
        StopAllCoroutines();
        SceneManager.LoadScene(0);
    }
    





}
