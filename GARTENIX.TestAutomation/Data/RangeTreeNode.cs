/*
 * Represents a set of character codes as a tree: a leaf holds one inclusive range, and a parent
 * holds child nodes plus the sum of their sizes. PickRandom draws one uniform index over a
 * parent's total and walks the children to find the range it lands in. Every code in the union is
 * equally likely, and a code that sits in two overlapping children is weighted once per child.
 */
using System;
using System.Collections.Generic;

namespace GARTENIX.TestAutomation.Data
{
    public class RangeTreeNode
    {
        private int _lo, _hi, _size;
        private List<RangeTreeNode> _children;

        public int Low
        {
            get { return _lo; }
        }

        public int High
        {
            get { return _hi; }
        }

        public int Size
        {
            get { return _size; }
        }

        //Only visible internally for testing purposes!
        internal List<RangeTreeNode> Children
        {
            get { return _children; }
        }

        public string Name { get; set; }


        public static RangeTreeNode GetInstance(string name, int low, int high)
        {
            return new RangeTreeNode(name, low, high);
        }

        private RangeTreeNode(string name, int low, int high)
        {
            if(high < low)
                throw new ArgumentException("high value cannot be less than low", "high, low");
            Name = name;
            _lo = low;
            _hi = high;
            // Bounds are inclusive: 'a'..'z' gives 26.
            _size = high - low + 1;
        }

        public static RangeTreeNode GetInstance(string name, RangeTreeNode[] children)
        {
            return new RangeTreeNode(name, children);
        }

        private RangeTreeNode(string name, RangeTreeNode[] children)
        {
            // A parent starts with size 0; each AddChild adds the child's Size as it is at that
            // moment.
            _children = new List<RangeTreeNode>();
            if (children != null && children.Length > 0)
            {
                foreach (RangeTreeNode child in children)
                {
                    AddChild(child);
                }
            }
            Name = name;
        }


        public int PickRandom(Random rnd)
        {
            int index;
            if (_children != null && _children.Count > 0)
            {
                //index is reduced by each child's size until it falls
                //within one of the children
                index = rnd.Next(_size);
                // Example with children of sizes 26 and 26 and index 30: 30-26 = 4 is not
                // negative; 4-26 = -22 is, so the second child picks.
                foreach (RangeTreeNode node in _children)
                {
                    index -= node.Size;
                    if (index < 0)
                    {
                        return node.PickRandom(rnd);
                    }
                }
                throw new OverflowException("PickRandom: Ran out of nodes to pick from");
            }

            //We are the leaf since we have no children
            //return a random character in our range bounds
            if (_lo == 0 && _hi == 0)
            {
                Log.Warning("RangeTreeNode may be misconfigured - choosing from 0 range will always lead to 0",
                            "PickRandom");
                return 0;
            }
            // The upper bound gets plus one because Random.Next excludes its maximum.
            return rnd.Next(_lo, _hi + 1);
        }

        public void AddChild(RangeTreeNode child)
        {
            _children.Add(child);
            _size += child.Size;
        }
    }
}
