using System.Collections.Generic;
using DG.Tweening;
using Game;
using TMPro;
using UnityEngine;

namespace Example
{
    // The assets the game asks A for: prefabs (blank placeholders), materials and physic materials.
    public static partial class Game
    {
        static List<Object> BuildAssets()
        {
            Material cup = Mat("cup", new Color(0.9f, 0.1f, 0.1f)), water = Mat("sobering cup water", new Color(0.2f, 0.5f, 1f));
            return new List<Object>
            {
                cup, water, Mat("cup flash", Color.white), new PhysicMaterial("ball default"), new PhysicMaterial("ball close to cup"),
                Asset(BallPrefab()), Asset(CupPrefab("common cup", cup, false)), Asset(CupPrefab("sobering cup", water, true)),
                Asset(ScoredFxPrefab()), Asset(FloatingTextPrefab("cup CollectFloatingText", "cupScoredText")),
                Asset(FloatingTextPrefab("currency CollectFloatingText", "currencyCollectedText")),
                Asset(CollectablePrefab("collectable ball", true)), Asset(CollectablePrefab("collectable currency", false)),
            };
        }

        static GameObject Asset(Component root)
        {
            Engine.MakeAsset(root.gameObject);
            return root.gameObject;
        }

        static Material Mat(string name, Color color) => new Material { name = name, color = color };

        // The ball sits at the holder; its path goes through the top point to the end point at the cups' targets.
        static Ball BallPrefab()
        {
            var ball = Add<Ball>("ball", null, Vector3.zero);
            ball.tweenable = Go("tweenable", ball.transform, Vector3.zero).transform;
            ball.rb = ball.tweenable.gameObject.AddComponent<Rigidbody>(); // the path hands over to it; _Reset puts it back
            ball.inner = Go("inner", ball.tweenable, Vector3.zero).transform;
            // Both the same size: a contact that stops the path (trigger) is also the collision that tells paw and bear.
            ball.mainCollider = Sphere("mainCollider", ball.inner, Vector3.zero, 0.025f, false);
            ball.externalTrigger = Sphere("externalTrigger", ball.inner, Vector3.zero, 0.025f, true);
            ball.countText = Text("countText", ball.inner, "");
            ball.tweenTopPoint = Go("tweenTopPoint", ball.transform, TopPoint - BallPos).transform;
            ball.tweenEndPoint = Go("tweenEndPoint", ball.transform, new Vector3(0, TargetY, CupZ) - BallPos).transform;
            return ball;
        }

        // A cup standing on its origin: a big target trigger around the mouth, the lid inside it, a small low solid body.
        static Cup CupPrefab(string name, Material mat, bool sobering)
        {
            var cup = Add<Cup>(name, null, Vector3.zero);
            cup.isSobering = sobering;
            cup.rb = cup.gameObject.AddComponent<Rigidbody>();
            cup.rb.isKinematic = true;
            cup.capsuleCollider = cup.gameObject.AddComponent<CapsuleCollider>();
            (cup.capsuleCollider.radius, cup.capsuleCollider.height, cup.capsuleCollider.center) = (0.05f, 0.12f, new Vector3(0, 0.06f, 0));
            cup.gameObject.AddComponent<MeshRenderer>().sharedMaterial = mat;
            cup.spawnAnim = cup.gameObject.AddComponent<DOTweenAnimation>();
            cup.spawnAnim.duration = 0.3f;
            cup.meshCollider = Add<MeshCollider>("mesh", cup.transform, new Vector3(0, 0.03f, 0));
            cup.meshCollider.transform.localScale = new Vector3(0.08f, 0.06f, 0.08f);
            cup.ballTarget = Box("ballTarget", cup.transform, new Vector3(0, TargetY - TableY, 0), Vector3.one * 0.15f, true);
            cup.lid = Box("lid", cup.transform, new Vector3(0, TargetY - TableY, 0), Vector3.one * 0.08f, true);
            return cup;
        }

        static CupScoredFx ScoredFxPrefab()
        {
            var fx = Add<CupScoredFx>("cup scored fx", null, Vector3.zero);
            Anim(fx.gameObject, true, Clip("Scored", 0.6f, (0.6f, "OnAnimComplete")));
            return fx;
        }

        static CollectFloatingText FloatingTextPrefab(string name, string textName)
        {
            var t = Add<CollectFloatingText>(name, null, Vector3.zero);
            t.rt = t.gameObject.AddComponent<RectTransform>();
            t.text = Text(textName, t.transform, "");
            return t;
        }

        static Collectable CollectablePrefab(string name, bool ball)
        {
            // Beside its cup, halfway to the next one: a throw between the two takes it (the ball stops there).
            var col = Sphere(name, null, new Vector3(0.12f, 0, 0), 0.04f, true);
            var c = col.gameObject.AddComponent<Collectable>();
            (c.collider, c.isBall, c.isCurrency, c.value) = (col, ball, !ball, ball ? 1 : 10);
            c.gameObject.AddComponent<MeshRenderer>();
            c.collectPs = Add<ParticleSystem>("collectPs", c.transform, Vector3.zero);
            c.idlePs = Add<ParticleSystem>("idlePs", c.transform, Vector3.zero);
            return c;
        }
    }
}
