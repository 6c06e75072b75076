/*
 * Opens the note's line range on Action. isActive ignores further Actions for 1 s, after which the
 * note can be opened again.
 */
using UnityEngine;

public class UpgradedNoteController : MonoBehaviour
{
    public int noteStarstAtLine;
    public int noteEndsAtLine;

    [SerializeField]
    private bool isActive;

    private void Action()
    {
        if (!isActive)
        {
            isActive = true;
            GameManagerController.instance.EnableNote(noteStarstAtLine, noteEndsAtLine);
            Invoke("ResetNote", 1f);
        }
    }

    private void ResetNote()
    {
        isActive = false;
    }
}
