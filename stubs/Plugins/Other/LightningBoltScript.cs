// Stand-in for DigitalRuby's LightningBolt plug-in: the bolt's two end objects (state only, nothing is drawn). Not the plug-in's code; written from the game's calls.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
	public class LightningBoltScript : MonoBehaviour
	{
		public GameObject StartObject;
		public GameObject EndObject;
	}
}
