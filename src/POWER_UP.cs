/// <summary>
/// The powers a pickup and its power component can carry.
/// </summary>
public enum POWER_UP {
    FOAM,
    SOAPBUBBLE
}
