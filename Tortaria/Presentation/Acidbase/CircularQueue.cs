using System;
using System.Collections.Generic;
using System.Linq;
using Tortaria.ViewModels;
using Tortaria.Common;
using Microsoft.FSharp.Core;

namespace Tortaria.Presentation.Acidbase {
    [Serializable()]
    partial class CircularQueue {
        internal int length;
        internal List<CircularElement> list;

        internal void Pop(CircularElement element) {
            // Check whether the element is in the circular queue.
            if (list.Contains(element)) {
                // Pop the element onward.
                list.Remove(element);
                Utils.dbg("Removed " + element.Toggle.Name);
            }
        }
        internal void Push(CircularElement element) {
            // Check whether the queue is full.
            if (list.Count >= length) {
                // Remove the oldest member of the queue.
                CircularElement oldestMember = list[0];
                list.Remove(oldestMember);
                Utils.dbg("Auto Removed " + oldestMember.Toggle.Name);
                // Unchecks the evicted item's toggle so the screen matches the queue contents.
                oldestMember.Toggle.IsChecked = false;
            }

            // The newest element goes at the end, so index 0 is always the oldest.
            list.Add(element);
            Utils.dbg("Added " + element.Toggle.Name);
        }
    
    }
}
