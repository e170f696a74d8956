/*
 * Sets the render queue of every particle system's shared material under this object, including
 * inactive children, and then disables itself during play when runOnlyOnce is set.
 */
using UnityEngine;

internal class DynamicRenderQueue : MonoBehaviour {
	public int renderQueue = 3000;

	[HideInInspector]
	public bool runOnlyOnce = true;

	private void Start () {
		Update();
	}

	private void Update () {
		var particleSystems = this.GetComponentsInChildren<ParticleSystem>(true);
		if (particleSystems != null) {
			for (int i = 0; i < particleSystems.Length; i++) {
				var c = particleSystems[i];
				if (c.renderer != null && c.renderer.sharedMaterial != null)
					c.renderer.sharedMaterial.renderQueue = this.renderQueue;
			}
		}

		if (this.runOnlyOnce && Application.isPlaying)
			this.enabled = false;
	}

}
