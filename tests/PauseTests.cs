using UnityEngine;
using Xunit;

public class PauseTests : Stage
{
    [Fact]
    public void CancelPausesTheGame()
    {
        GameManagerController gm = Manager();
        Make("Player", "Player");
        Run(0.1f);

        Press("Cancel");

        Assert.Equal(GameManagerController.GUISTATE.PAUSED, gm.guistate);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gm.pausePanel.activeSelf);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
    }
}
