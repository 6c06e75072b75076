/*
 * On first use this note locks player movement, reveals m_Pinkamena and opens the note's lines.
 * 0.1 s later it hides the GUI and deactivates itself.
 */
using UnityEngine;

public class FinalNoteController : MonoBehaviour
{
    public int noteStarstAtLine;
    public int noteEndsAtLine;

    private GameObject m_Player;
    public GameObject m_Pinkamena;

    [SerializeField]
    private bool isActive;

    private void Action()
    {
        if (!isActive)
        {
            isActive = true;

            // Retagging to Used takes it out of the interaction raycast's tag cases.
            gameObject.tag = "Used";

            m_Player = GameObject.FindGameObjectWithTag("Player");

            m_Player.SendMessage("LockMovement");

            m_Pinkamena.SetActive(true);

            GameManagerController.instance.EnableNote(noteStarstAtLine, noteEndsAtLine);

            Invoke("ResetNote", 0.1f);
        }
    }

    private void ResetNote()
    {
        GameManagerController.instance.DisableGUI();
        isActive = false;
        gameObject.SetActive(false);
    }
}
