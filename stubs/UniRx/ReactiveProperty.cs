// Stand-in for UniRx: ReactiveProperty and the few operators the game uses, on System.Reactive.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        [NonSerialized] Subject<T> subject;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                subject?.OnNext(value);
            }
        }

        IDisposable IObservable<T>.Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (subject ??= new Subject<T>()).Subscribe(observer);
        }
    }

    public static class Observable
    {
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        // Completes at the first value after the component's object is destroyed.
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component component) =>
            Rx.TakeWhile(source, _ => component);
    }
}
