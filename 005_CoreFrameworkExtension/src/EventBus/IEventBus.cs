using System;

namespace Core.Framework.Extension.EventBus
{
    /// <summary>
    /// Delivers sent messages to the callbacks subscribed for the message's type.
    /// </summary>
    public interface IEventBus
    {
        void Subscribe<TMessage>(Action<TMessage> callback);

        void Send(object message);

        void Unsubscribe<TMessage>(Action<TMessage> callback);
    }
}
