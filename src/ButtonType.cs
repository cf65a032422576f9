/*
 * Numeric codes naming each kind of menu or game button.
 */
using System;

[Serializable]
public enum ButtonType : int
{
    menuButton = 0,
    levelButton = 1,
    urlButton = 2,
    quitButton = 3,
    pauseButton = 4,
    replayButton = 5,
    nextLvlButton = 6,
    unpause = 7,
}
