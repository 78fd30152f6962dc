using UnityEngine;


public class LoadingIconRotater : MonoBehaviour
{
	Transform _transform;
	Prop_InterfaceCard card;

	void Awake()
	{
		_transform = transform;
		card = GetComponent<Prop_InterfaceCard>();
	}

    // Use this for initialization
    void Start()
    {
		card.CreateCard();
    }

    // Update is called once per frame
    void Update()
    {
		// Turns at a fixed rate per second about local Z; scaling by deltaTime keeps the speed
		// independent of frame rate.
		_transform.RotateAroundLocal(Vector3.forward, -10.0f * Time.deltaTime );
    }
}
