/// <summary>
/// Handler signature that receives one IMessage and returns nothing.
/// </summary>
public delegate void MessageHandler(IMessage inMessage);
