/// <summary>
/// Holds the screens shown between a death and the death menu.
/// </summary>
public class WipeMenuManager : MonoSingleton<WipeMenuManager>
{
    public ContinueScreen continueScreen;
}
