using UnityEngine;

public class NPCController : MonoBehaviour
{
    public int dialogueStartsAtLine;
    public int dialogueEndsAtLine;
    public bool isActionSwitch;
    public int NPCIndex;

    /// <summary>
    /// Sent by the interaction raycast; starts this NPC's dialogue lines (the end line inclusive).
    /// </summary>
    private void Action()
    {
        DialogueController.instance.DialogueStart(dialogueStartsAtLine, dialogueEndsAtLine, isActionSwitch, NPCIndex);
    }
}
