/*
 * Builds a bone hierarchy from PMX bones, flipping each position's Z, and turns each bone's offset
 * from its parent into a translation matrix. Chaining those matrices up the parent links gives a
 * bone's absolute transform and its inverse bind pose. Children must be attached with AddChild
 * before UpdateTransform runs, because that method reads the parent's WorldPosition to work out
 * the local offset.
 */
using System.Collections.Generic;
using PEPlugin.Pmx;
using PEPlugin.SDX;

namespace ColladaExportPlugin
{
    public class BoneTree
    {
        public V3 LocalPosition { get; set; }
        public V3 WorldPosition { get; set; }

        public BoneTree Parent { get; private set; }
        public List<BoneTree> Children { get; private set; }
        public IPXBone BoneData { get; private set; }

        public M Transform { get; set; }
        public M AbsoluteTransform
        {
            get
            {
                // This is recomputed through every ancestor on each read, so the cost grows with
                // depth. For example, root Translation(0,10,0) and child Translation(0,5,0) give
                // the child (0,15,0).
                var absolute = (SlimDX.Matrix)Transform;
                if (Parent != null)
                {
                    // The parent is multiplied on the right, so the bone's own transform is
                    // applied first and the parent's second.
                    absolute *= (SlimDX.Matrix)Parent.AbsoluteTransform;
                }
                return new M(absolute);
            }
        }
        /// <summary>
        /// This is the absolute transform inverted, rebuilt on every read from the current
        /// Transform chain.
        /// </summary>
        public M InvertBindPose
        {
            get
            {
                var invert = AbsoluteTransform;
                invert.Invert();
                return invert;
            }
        }

        public BoneTree(IPXBone bone)
        {
            this.Children = new List<BoneTree>();
            this.BoneData = bone;

            // This starting value stays in effect until UpdateTransform replaces it with a
            // translation.
            this.Transform = new M();
            this.Transform.SetIdentity();

            if (bone != null)
            {
                WorldPosition = bone.Position.Clone();
                WorldPosition.Z *= -1; // pmxは左手系なので右手系に変換する
                LocalPosition = WorldPosition.Clone();
            }
            else
            {
                // A null bone, such as an artificial root, sits at the origin with no offset.
                WorldPosition = SlimDX.Vector3.Zero;
                LocalPosition = SlimDX.Vector3.Zero;
            }
        }

        public void AddChild(BoneTree child)
        {
            // Parent is set only here, and UpdateTransform and AbsoluteTransform depend on it.
            // Adding the same child twice lists it twice.
            child.Parent = this;
            this.Children.Add(child);
        }

        public void UpdateTransform()
        {
            // A root keeps its world position as its local offset. A child at world (0,15,0) under
            // a parent at (0,10,0) gets (0,5,0).
            LocalPosition = WorldPosition.Clone();

            if (this.Parent != null)
            {
                // For a bone at its parent's position the local offset becomes 1e-6 on each axis,
                // so that it is not zero-length.
                if (WorldPosition == Parent.WorldPosition)
                {
                    LocalPosition = new V3(new SlimDX.Vector3(1e-6f));
                }
                else
                {
                    LocalPosition -= Parent.WorldPosition;
                }
            }

            this.Transform = SlimDX.Matrix.Translation(this.LocalPosition);
        }
    }
}
