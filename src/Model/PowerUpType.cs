namespace Model
{
    /// <summary>
    /// Each name is the camel-cased power-up reference of the reference data ("double_chance" is
    /// DoubleChance), and also the animator trigger and the sprite file name
    /// (Images/PowerUps/Enabled/&lt;Name&gt;). None is first: the default, an empty slot, and the
    /// value loops over all types skip. The numbers are never stored.
    /// </summary>
    public enum PowerUpType
    {
        None,
        // Adds time to answer the question.
        ExtraTime,
        // The question's collectible is granted two, three or four times.
        CollectibleDoubler,
        CollectibleTripler,
        CollectibleQuadrupler,
        // Doubles the question's value.
        QuestionPriceDoubler,
        // A wrong answer costs nothing.
        NoPenalty,
        // A wrong answer gets a second try.
        DoubleChance,
        // Removes a wrong answer.
        Bomb,
        // Every collectible of the game is granted.
        ReceiveAllCollectibles
    }
}
