/*
 * A forfeit with a fixed message key whose Apply does nothing.
 */
namespace Game
{
    public class DefaultForfeitConsequences : IForfeitConsequences
    {
        public DefaultForfeitConsequences()
        { }

        public string MessageKey {
            get {
                return "valrovan.exit_during_game";
            }
        }

        public void Apply() { }
    }
}
