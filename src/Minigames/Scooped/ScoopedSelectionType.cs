namespace Minigames.Scooped
{
    /// <summary>
    /// Enum used for selection of toppings / sprinkles.
    /// </summary>
    public enum ScoopedSelectionType
    {
        /// <summary>
        /// None is -1, so the default is IceCream_Chocolate (0).
        /// </summary>
        None = -1,
        IceCream_Chocolate,
        IceCream_Vanilla,
        IceCream_Strawberry,
        IceCream_Mint,
        IceCream_Blueberry,
        IceCream_Toffee,
        /// <summary>
        /// The ice cream flavors are 0 to 5 and the toppings are 6 to 8.
        /// </summary>
        Topping_ChocolateSyrup,
        Topping_Sprinkles,
        Topping_ChocalteChips
    }
}
