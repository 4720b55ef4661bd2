/*
 * Tracks how many questions of each of three values remain, as a small value type whose updates
 * return modified copies. Default starts every count at the questions_per_category setting.
 */
namespace Utilities{
  public struct AIMoves {

    public int quantityOne;
    public int quantityTwo;
    public int quantityThree;

    public AIMoves(int questionsPerCategory){
      this.quantityOne = this.quantityTwo = this.quantityThree = questionsPerCategory;
    }

    public AIMoves(AIMoves original){
      quantityOne = original.quantityOne;
      quantityTwo = original.quantityTwo;
      quantityThree = original.quantityThree;
    }

    public static AIMoves Default {
      get {
        return new AIMoves(SettingsStore.GetInt("questions_per_category"));
      }
    }

    /// <summary>
    /// Indexes 0 and 1 map to the first two counts; any other index, including a negative one, maps
    /// to the third.
    /// </summary>
    public int this[int i] {
      get {
        if (i == 0) { return quantityOne; }
        if (i == 1) { return quantityTwo; }

        return quantityThree;
      }
      set {
        if (i == 0) { quantityOne = value; return; }
        if (i == 1) { quantityTwo = value; return; }
        quantityThree = value;
      }
    }

    public int Length{
      get {
        return 3;
      }
    }

    public int Remaining {
      get {
        int total = 0;
        for (int i = 0; i < this.Length; i++){
          total += this[i];
        }
        return total;
      }
    }

    /// <summary>
    /// Returns the index, not the count, of the highest-valued nonzero slot: for counts (2, 0, 1)
    /// it is 2. All counts at zero throw.
    /// </summary>
    public int HighestValue{
      get{
        for (int i = 2; i >= 0; i--) {
          if (this[i] > 0) {
            return i;
          }
        }
        throw new JeopardyException.GoalAIException("Could not find a non-zero question value.");
      }
    }

    public AIMoves Decrement(int index){
      // The copy leaves this instance unchanged, so (2, 0, 1).Decrement(0) gives (1, 0, 1).
      AIMoves copy = new AIMoves(this);
      copy[index]--;
      return copy;
    }
    public AIMoves DecrementNonZeroQuestionIndex() {
      return Decrement(FindNonZeroQuestionIndex());
    }

    public int FindNonZeroQuestionIndex(){
      // Scans from index 0, so it finds the lowest nonzero slot, the opposite end from
      // HighestValue.
      for (int i = 0; i < 3; i++){
        if (this[i] > 0){
          return i;
        }
      }

      throw new JeopardyException.GoalAIException("Could not find a non-zero question value.");
    }
  }
}
