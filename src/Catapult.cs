/*
 * Drives a physics catapult built from named items in a level layer. Init loads and tags the
 * parts, sets up the shoulder motor, loads the first shot and fetches the rope sound, so it has to
 * run before Update or Unload. PullRope, HoldRope and ReleaseRope only change m_state. Update,
 * called each frame, turns that state into shoulder motor speed and sound, and at the end of a
 * pull or a release it calls Charge or Fire. Charge hangs a new bullet on the rope joint in place
 * of the hidden projectile template, and Fire puts the template back on the rope so the bullet
 * flies free.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework.GamerServices;

using Microsoft.Xna.Framework.Audio;

namespace CatapultAttack_Win
{
    public class Catapult
    {
        /// <summary>
        /// PULL_ROPE winds the shoulder toward m_minAngle, and HOLD_ROPE and NOT_STRAINED stop the
        /// motor. RELEASE_ROPE drives the shoulder toward m_maxAngle until a shot fires, and the
        /// arm then rests as NOT_STRAINED until the next pull.
        /// </summary>
        public enum eCatapultState
        {
            PULL_ROPE,
            RELEASE_ROPE,
            HOLD_ROPE,
            NOT_STRAINED
        };

        private Cue m_soundPullRope;

        /// <summary>
        /// These are shoulder joint angle limits in radians. Pulling stops past m_minAngle and a
        /// release fires past m_maxAngle, and the span between them is 1.1707963.
        /// </summary>
        private float m_minAngle = -1.3707963f;
        private float m_maxAngle = -0.2f;

        /// <summary>
        /// Fire lowers this by one per shot. At zero or below, new bullets and the reloaded
        /// template are created hidden.
        /// </summary>
        public int m_bulletsLeft;

        Level m_level;
        Layer m_layer;

        Item m_shoulderItem;
        Item m_bodyItem;
        Item m_wheelLeftItem;
        Item m_wheelRightItem;
        Item m_projectileItem;
        Item m_body_shoulder_JointItem;
        Item m_dist_JointItem;

        eCatapultState m_state = eCatapultState.HOLD_ROPE;

        /// <summary>
        /// This is accepted from any state, which is how a new pull starts after NOT_STRAINED.
        /// </summary>
        public void PullRope()
        {
            m_state = eCatapultState.PULL_ROPE;
        }

        /// <summary>
        /// This is ignored during a release and after a shot, so letting go of the pull can't stop
        /// the arm mid-throw.
        /// </summary>
        public void HoldRope()
        {
            if (m_state != eCatapultState.RELEASE_ROPE
                && m_state != eCatapultState.NOT_STRAINED)
            {
                m_state = eCatapultState.HOLD_ROPE;
            }
        }

        /// <summary>
        /// This only takes effect from HOLD_ROPE or an ongoing release. A release straight out of
        /// PULL_ROPE is ignored, so HoldRope has to come between pulling and releasing.
        /// </summary>
        public void ReleaseRope()
        {
            if (m_state != eCatapultState.NOT_STRAINED
                && m_state != eCatapultState.PULL_ROPE)
            {
                m_state = eCatapultState.RELEASE_ROPE;
            }
        }

        public void MoveRight()
        {
            // This applies an impulse of 2 units along x at the body's position; MoveLeft is the
            // mirror image.
            m_bodyItem.getBody().ApplyLinearImpulse(new Vector2(2.0f, 0.0f), m_bodyItem.getBody().Position);
        }

        public void MoveLeft()
        {
            m_bodyItem.getBody().ApplyLinearImpulse(new Vector2(-2.0f, 0.0f), m_bodyItem.getBody().Position);
        }

        /// <summary>
        /// Detaches the loaded bullet by swapping the rope's BodyB (the bullet from Charge) for the
        /// template. The template is moved to the bullet's spot and given gravity again, so the
        /// rope still holds a body while the bullet flies. The template is shown again only if
        /// shots remain, and only a visible template lets the next pull charge.
        /// </summary>
        protected void Fire()
        {
            m_projectileItem.Visible = m_bulletsLeft > 0 ? true : false;
            m_projectileItem.getBody().IgnoreGravity = false;

            DistanceJoint distJoint = m_dist_JointItem.getJoint() as DistanceJoint;
            Body projectile_body = distJoint.BodyB;

            m_projectileItem.getBody().Position = projectile_body.Position;
            distJoint.BodyB = m_projectileItem.getBody();

            // The shot carries the template's reduced mass from Charge; scaling it up here gives
            // it its in-flight weight. With no shot loaded (out of bullets) the rope holds the
            // template itself, which keeps its own.
            if (projectile_body != m_projectileItem.getBody())
            {
                // Example: a template mass m becomes 0.001·m in Init, the bullet copies that, and
                // 0.001·m × 4000 gives 4·m in flight.
                projectile_body.Mass *= 4000.0f;
                projectile_body.LinearDamping = 0.003f;
                projectile_body.AngularDamping = 0.3f;
            }
        }

        /// <summary>
        /// Copies the template's radius, texture, position, mass and damping into a new bullet,
        /// makes it the rope's BodyB and inserts it just before the template in the layer list.
        /// Hiding the template and turning off its gravity stops Update from charging again during
        /// the same pull.
        /// </summary>
        protected void Charge()
        {
            CircleItem item = new CircleItem();

            item.Radius = (m_projectileItem as CircleItem).Radius;
            item.Position = m_projectileItem.getBody().Position;
            item.setTextureName(m_projectileItem.getTextureName());
            item.setTile(false);
            item.Name = "bullet";
            item.Visible = (m_bulletsLeft > 0 ? true : false);
            item.init(m_level);
            item.load();

            item.getBody().Mass = m_projectileItem.getBody().Mass;
            item.getBody().LinearDamping = m_projectileItem.getBody().LinearDamping;
            item.getBody().AngularDamping = m_projectileItem.getBody().AngularDamping;

            foreach (Fixture fixture in item.getBody().FixtureList)
            {
                // Bullets are Cat11 and ignore Cat10 (catapult parts) and Cat20, so a loaded shot
                // doesn't collide with the arm holding it.
                fixture.CollisionCategories = CollisionCategory.Cat11;
                fixture.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat10 | CollisionCategory.Cat20);
            }

            DistanceJoint distJoint = m_dist_JointItem.getJoint() as DistanceJoint;

            distJoint.BodyB = item.getBody();
            {
                int projectile_index = m_layer.Items.IndexOf(m_projectileItem);
                m_layer.Items.Insert(projectile_index, item);

                m_projectileItem.Visible = false;
                m_projectileItem.getBody().IgnoreGravity = true;
            }
        }

        /// <summary>
        /// Clamps the shoulder angle to [m_minAngle, m_maxAngle], maps it to 0..100 and inverts it,
        /// so fully wound gives 100 and fully released gives 0. Example: an angle of -1.0 gives
        /// 0.3707963 / 1.1707963 · 100 = 31.67, which truncates to 31 and returns 69.
        /// </summary>
        public int GetThrowPower()
        {
            RevoluteJoint shoulder_joint = m_body_shoulder_JointItem.getJoint() as RevoluteJoint;
            float angle = shoulder_joint.JointAngle;

            if (angle < m_minAngle)
            {
                angle = m_minAngle;
            }
            if (angle > m_maxAngle)
            {
                angle = m_maxAngle;
            }

            int showPower = (int)(100.0f * (angle - m_minAngle) / (m_maxAngle - m_minAngle));
            if (showPower > 100) showPower = 100;
            if (showPower < 0) showPower = 0;

            return 100 - showPower;
        }

        /// <summary>
        /// Applies the current state once per frame. The two branches that switch state call Update
        /// again, so the new state's motor and sound settings take effect in the same frame.
        /// </summary>
        public void Update()
        {
            RevoluteJoint shoulder_joint = m_body_shoulder_JointItem.getJoint() as RevoluteJoint;

            switch (m_state)
            {
                case eCatapultState.PULL_ROPE:
                    // Once past the wound limit, the pull ends by itself and the arm holds.
                    if (shoulder_joint.JointAngle < m_minAngle)
                    {
                        m_state = eCatapultState.HOLD_ROPE;
                        Update();
                        break;
                    }
                    // Winding is slow at -0.4, while the release below runs at 8, twenty times
                    // faster in the other direction.
                    shoulder_joint.MotorSpeed = -2.0f / 5.0f;
                    // The template is visible only on the first pulled frame after a reload, and
                    // Charge hides it again.
                    if (m_projectileItem.Visible)
                    {
                        Charge();
                    }

                    // Resuming a paused cue carries on the same pull sound instead of restarting
                    // it.
                    if (m_soundPullRope.IsPaused)
                    {
                        m_soundPullRope.Resume();
                    }
                    else if (!m_soundPullRope.IsPlaying)
                    {
                        m_soundPullRope.Play();
                    }

                    break;

                case eCatapultState.HOLD_ROPE:
                    shoulder_joint.MotorSpeed = 0.0f;

                    if (m_soundPullRope.IsPlaying)
                    {
                        m_soundPullRope.Pause();
                    }

                    break;

                case eCatapultState.NOT_STRAINED:
                    shoulder_joint.MotorSpeed = 0.0f;

                    if (m_soundPullRope.IsPlaying)
                    {
                        m_soundPullRope.Pause();
                    }

                    break;

                case eCatapultState.RELEASE_ROPE:

                    // Once the arm passes m_maxAngle, the shot count drops and the nested Update
                    // stops the motor and pauses the pull sound. Then the bullet is released and
                    // the throw cue plays.
                    if (shoulder_joint.JointAngle > this.m_maxAngle)
                    {
                        m_bulletsLeft--;
                        m_state = eCatapultState.NOT_STRAINED;
                        Update();
                        Fire();

                        Cue cue = AudioData.Instance.GetCue("throw");
                        cue.Play();

                        break;
                    }

                    shoulder_joint.MotorSpeed = 40.0f / 5.0f;
                    break;
            }
        }

        public void Unload()
        {
            m_soundPullRope.Dispose();
        }

        /// <summary>
        /// Each item in the layer is initialized, prescaled and loaded in that order. Each fixture
        /// that has a collision category moves to Cat10, so catapult parts ignore each other,
        /// bullets and Cat20.
        /// </summary>
        public void Init(Level i_level, Layer i_layer)
        {
            m_level = i_level;
            m_layer = i_layer;

            m_bodyItem = i_layer.getItemByName("body");
            m_shoulderItem = i_layer.getItemByName("shoulder");
            m_wheelLeftItem = i_layer.getItemByName("wheel_left");
            m_wheelRightItem = i_layer.getItemByName("wheel_right");
            m_projectileItem = i_layer.getItemByName("projectile");
            m_body_shoulder_JointItem = i_layer.getItemByName("body_shoulder_joint");
            m_dist_JointItem = i_layer.getItemByName("rope_joint");
            
            foreach (Item item in i_layer.Items)
            {
                item.CustomProperties.RestoreItemAssociations(i_level);
                item.init(i_level);
                item.prescale();
                item.load();

                if (item.getBody() != null)
                {
                    foreach (Fixture fixture in item.getBody().FixtureList)
                    {
                        if (fixture.CollisionCategories != CollisionCategory.None)
                        {
                            fixture.CollisionCategories = CollisionCategory.Cat10;
                            fixture.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat10 | CollisionCategory.Cat11 | CollisionCategory.Cat20);
                        }
                    }
                }
            }

            {
                RevoluteJoint shoulder_joint = m_body_shoulder_JointItem.getJoint() as RevoluteJoint;

                // The motor has to be enabled for the MotorSpeed values set in Update to act, and
                // 10000 caps its torque.
                shoulder_joint.MaxMotorTorque = 10000.0f;
                shoulder_joint.MotorEnabled = true;

                // Charge copies these values into each bullet, so they have to be set before the
                // Charge call below; Fire later multiplies the bullet's mass by 4000.
                m_projectileItem.getBody().Mass *= 0.001f;
                m_projectileItem.getBody().LinearDamping = 4.0f;
                m_projectileItem.getBody().AngularDamping = 1.0f;

                // This starts the arm at the released angle. The block below maps the joint's
                // offset through the new transform and shifts the body by the difference, which
                // keeps the point at the joint's position fixed, the same as rotating about the
                // pivot.
                m_shoulderItem.getBody().Rotation = m_maxAngle;
                {
                    Transform l_xf;
                    m_shoulderItem.getBody().GetTransform(out l_xf);

                    Vector2 newPos = MathUtils.Multiply(ref l_xf, m_body_shoulder_JointItem.Position - m_shoulderItem.getBody().Position);

                    m_shoulderItem.getBody().Position += m_body_shoulder_JointItem.Position - newPos;
                }

                // Loads the first bullet onto the rope.
                Charge();

                m_soundPullRope = AudioData.Instance.GetCue("pull_rope");
            }
        }               
    }
}
