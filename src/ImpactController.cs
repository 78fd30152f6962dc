using UnityEngine;

/// <summary>
/// Impact controller.
/// </summary>
public class ImpactController : MonoBehaviour 
{
	/// <summary>
	/// The impacts.
	/// </summary>
	public Impacts[] impacts;

	/// <summary>
	/// Reference to the soft impact.
	/// </summary>
	private Impacts softImpact;

	/// <summary>
	/// Reference to the hard impact.
	/// </summary>
	private Impacts hardImpact;

	private void Start()
	{
		// One instance of each effect is made and then reused: impacts[0] is soft and impacts[1]
		// is hard. A new impact moves that same instance, so the array needs at least two entries.
		softImpact = Instantiate(impacts[0], Vector3.zero, Quaternion.identity) as Impacts;
		hardImpact = Instantiate(impacts[1], Vector3.zero, Quaternion.identity) as Impacts;
	}

	/// <summary>
	/// Soft impact.
	/// </summary>
	public void SoftImpact(Vector3 pos, Quaternion rot)
	{
		softImpact.transform.position = pos;
		softImpact.transform.rotation = rot;
		softImpact.Impact();
	}

	/// <summary>
	/// Hard impact.
	/// </summary>
	public void HardImpact(Vector3 pos, Quaternion rot)
	{
		hardImpact.transform.position = pos;
		hardImpact.transform.rotation = rot;
		hardImpact.Impact();
	}
}
