/// <summary>
/// Minigame popup layouts. Members starting with Result take 0 to 9 and members starting with Alert
/// take 10 to 16. Each alert ending in X comes right after its plain form, except
/// AlertChoiceThreeX.
/// </summary>
public enum MiniGamePopupType
{
    ResultSimplePVP = 0,
    ResultMultiRound = 1,
    ResultSingleRound = 2,
    ResultMultiLevel = 3,
    ResultMultiLevelNoQuit = 4,
    ResultSingleRoundMultiplayer = 5,
    ResultSingleRoundMultiplayer8up = 6,
    ResultMultiLevelFunFactHoriz = 7,
    ResultMultiLevelFunFactVert = 8,
    ResultSingleRoundFunFact = 9,
    AlertSimple = 10,
    AlertSimpleX = 11,
    AlertChoice = 12,
    AlertChoiceX = 13,
    AlertChoiceRetryMenu = 14,
    AlertChoiceRetryMenuX = 15,
    AlertChoiceThreeX = 16
}
