// Stand-in for the car-controller asset: only the fields that the scripts use.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public float speed, maxspeed, engineTorque, brakeTorque;
}

public class RCC_AICarController : MonoBehaviour { }

public class RCC_UIController : MonoBehaviour
{
	public bool pressing;
}

public class RCC_DashboardInputs : MonoBehaviour
{
	public float KMH;
}

public class RCC_UIDashboardDisplay : MonoBehaviour { }
