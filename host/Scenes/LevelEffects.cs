// The level's engine-only pieces: a conveyor and its culling trigger, effects, rubble, the camera.
using UnityEngine;

public static partial class Scenes
{
	static void LevelEffects()
	{
		GameObject crate = Obj("Conveyor Crate", null, new Vector3(20f, 0.5f, 0f));
		// The crate moves at a speed of 2. Its kinematic rigidbody keeps physics from pushing it
		// off its path.
		crate.AddComponent<Move>().speed = 2f;
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>().isKinematic = true;
		// The marker is given the moving crate as its Target.
		Obj("Crate Marker").AddComponent<MovePlayerCollider>().Target = crate.transform;

		GameObject roomA = Obj("Room A");
		Renderer lamp = Obj("Lamp", roomA.transform).AddComponent<Renderer>();
		GameObject roomB = Obj("Room B");
		// Room A starts visible and Room B hidden. The trigger below culls A and brings B back.
		roomB.SetActive(false);
		GameObject crates = Obj("Crates", null, new Vector3(30f, 0f, 0f));
		for (int i = 0; i < 3; i++)
			Obj("Crate", crates.transform, new Vector3(i, 0.5f, 0f)).AddComponent<Rigidbody>();
		PhysicsCull physicsCull = crates.AddComponent<PhysicsCull>();
		// CanCull is on, so the trigger below can act on these crates.
		physicsCull.CanCull = true;

		GameObject cull = Obj("Cull Trigger", null, new Vector3(20f, 0.5f, 10f));
		cull.AddComponent<BoxCollider>().isTrigger = true;
		GameobjectCull objectCull = cull.AddComponent<GameobjectCull>();
		objectCull.Cull = new[] { roomA };
		objectCull.UnCull = new[] { roomB };
		CullRender renderCull = cull.AddComponent<CullRender>();
		renderCull.Cull = new[] { lamp };
		renderCull.UnCull = new Renderer[0];
		PhysicsCullTrigger physicsTrigger = cull.AddComponent<PhysicsCullTrigger>();
		physicsTrigger.Cull = new PhysicsCull[0];
		// The trigger only restores this physics group and culls none.
		physicsTrigger.UnCull = new[] { physicsCull };

		Obj("Shockwave").AddComponent<Grow>();
		Obj("Shell Casing").AddComponent<Destroy>();
		GameObject explosion = Obj("Explosion");
		explosion.AddComponent<DeleteAnimation>();
		Animation anim = explosion.AddComponent<Animation>();
		anim.clip = new AnimationClip("Explode", 1f);
		anim.clip.AddEvent(new AnimationEvent { functionName = "DestroyObject", time = 1f });
		anim.AddClip(anim.clip, "Explode");
		anim.Play();
		GameObject sparks = Obj("Sparks");
		sparks.AddComponent<FadeOutParticle>().partSyst = new[] { sparks.AddComponent<ParticleSystem>() };

		Obj("Debris Master").AddComponent<DebrisMaster>();
		// There are 124 objects tagged "Debris".
		for (int i = 0; i < 124; i++)
			Obj("Rubble").tag = "Debris";

		GameObject cam = Obj("Main Camera");
		cam.AddComponent<Camera>().renderingPath = RenderingPath.DeferredLighting;
		cam.AddComponent<CopyToScreenRT>();
		// Rendering is set to deferred, and the active render texture is set before any frame
		// runs.
		RenderTexture.active = new RenderTexture();
	}
}
