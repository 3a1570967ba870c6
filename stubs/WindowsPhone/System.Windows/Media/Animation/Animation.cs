// Stand-in of Silverlight's animations: a storyboard resolves its targets and puts them in their start state.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Windows.Media.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; private set; }
    }

    public struct RepeatBehavior
    {
        public static RepeatBehavior Forever { get { return new RepeatBehavior { IsForever = true }; } }
        public bool IsForever { get; private set; }
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }

        internal virtual object StartValue { get { return null; } }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        internal override object StartValue { get { return From; } }
    }

    public class ColorAnimation : Timeline
    {
        public Color? From { get; set; }
        public Color? To { get; set; }
        internal override object StartValue { get { return From; } }
    }

    public class Storyboard : Timeline
    {
        private static readonly ConditionalWeakTable<Timeline, object> targets = new ConditionalWeakTable<Timeline, object>();
        private static readonly ConditionalWeakTable<Timeline, PropertyPath> paths = new ConditionalWeakTable<Timeline, PropertyPath>();

        public Storyboard() { Children = new List<Timeline>(); }

        public List<Timeline> Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target) { targets.AddOrUpdate(timeline, target); }
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) { paths.AddOrUpdate(timeline, path); }

        /// <summary>Resolves each child's "(Type.Property)" target, as the runtime does, and sets its start value.</summary>
        public void Begin()
        {
            // Only each child's From value is applied, and at once; To, Duration, AutoReverse and
            // RepeatBehavior are ignored, whereas Silverlight animates over time.
            foreach (Timeline t in Children)
            {
                if (!targets.TryGetValue(t, out object target) || !paths.TryGetValue(t, out PropertyPath path)) continue;
                string name = path.Path.Trim('(', ')');
                name = name.Substring(name.LastIndexOf('.') + 1);
                PropertyInfo p = target.GetType().GetProperty(name);
                if (p == null) throw new InvalidOperationException("Cannot resolve TargetProperty " + path.Path + " on " + target.GetType().Name);
                if (t.StartValue != null) p.SetValue(target, Convert.ChangeType(t.StartValue, p.PropertyType));
            }
        }

        /// <summary>
        /// Empty here; Silverlight's Stop returns the animated properties to their values from
        /// before Begin.
        /// </summary>
        public void Stop()
        {
        }
    }
}
