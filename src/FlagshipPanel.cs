/*
 * Empty component; DispatchView only positions its transform during Refresh.
 */
using UnityEngine;

public class FlagshipPanel :MonoBehaviour { 

}
