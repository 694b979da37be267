/// <summary>
/// The speeds and timings that every player's PlayerController reads from App.gameRules.
/// </summary>
[System.Serializable]
public class Rules {
    public float speed, rotateSpeed, dashPower, dashColdown, dashAttack, diveColdown;
}
