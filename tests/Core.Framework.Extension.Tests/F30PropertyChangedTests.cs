/*
 * Checks property-change raising. Models raise through the process-wide raise strategy instance,
 * the helper builds event args and member names from lambdas, and a replacement strategy receives
 * the raise. The test swaps that shared instance, so it runs in the ProcessWide collection and
 * puts a direct strategy back in finally.
 */
using System.ComponentModel;
using Core.Framework.Extension.Helpers;
using Core.Framework.Extension.NotifyPropertyChanged;

namespace Core.Framework.Extension.Tests;

[Collection("ProcessWide")]
public class F30PropertyChangedTests
{
    [Fact]
    public void RaiseStrategiesRaisePropertyChangedForTheSenderAndName()
    {
        var model = new Model();
        var raised = new List<(object, string)>();
        model.PropertyChanged += (sender, args) => raised.Add((sender, args.PropertyName));

        // The property name in the args comes from the member in the lambda, here Count.
        model.Raise(PropertyChangedHelper.CreateArgs<Model>(m => m.Count));
        model.Raise(PropertyChangedHelper.CreateArgs<Model, string>(m => m.Name));
        var recording = new RecordingStrategy();
        NotifyPropertyChangedRaiseStrategy.SetInstance(recording);
        try
        {
            // Only this raise goes through the recording strategy, which counts it and forwards to
            // the handler, so the list still gets Other and Calls ends at 1.
            model.Raise(new PropertyChangedEventArgs("Other"));
        }
        finally
        {
            NotifyPropertyChangedRaiseStrategy.SetInstance(new DirectNotifyPropertyChangedRaiseStrategy());
        }

        Assert.Equal(new[] { ((object)model, "Count"), (model, "Name"), (model, "Other") }, raised);
        Assert.Equal(1, recording.Calls);
        // GetMethodInfo yields the member name from the lambda, here Reset.
        Assert.Equal("Reset", PropertyChangedHelper.GetMethodInfo<Model>(m => m.Reset));
        // Passes a null handler; the test only requires that the call returns without throwing.
        new DirectNotifyPropertyChangedRaiseStrategy().Raise(null, model, new PropertyChangedEventArgs("none"));
    }

    private sealed class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count { get; set; }

        public string Name { get; set; }

        public Action Reset { get; set; }

        /// <summary>
        /// Goes through whichever strategy is current, so swapping the instance changes how every
        /// model raises.
        /// </summary>
        public void Raise(PropertyChangedEventArgs args) => NotifyPropertyChangedRaiseStrategy.Instance.Raise(PropertyChanged, this, args);
    }

    private sealed class RecordingStrategy : INotifyPropertyChangedRaiseStrategy
    {
        public int Calls { get; private set; }

        public void Raise(PropertyChangedEventHandler handler, INotifyPropertyChanged obj, PropertyChangedEventArgs args)
        {
            Calls++;
            // Calls the handler without a null check; the model in this test always has a
            // subscriber.
            handler(obj, args);
        }
    }
}
