/// <summary>
/// Wraps a LeanTween id and looks up its live descriptor on every access; Duration is that tween's
/// delay plus time.
/// </summary>
public class RunningTween
{
	public readonly int Id;

	public RunningTween(int id)
	{
		Id = id;
	}

	public RunningTween(LTDescr tween)
	{
		Id = tween.id;
	}

	public float Duration {
		get
		{
			return AssociatedTween.delay + AssociatedTween.time;
		}
	}

	public LTDescr AssociatedTween {
		get { return LeanTween.descr(Id); }
	}
}
