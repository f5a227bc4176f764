/*
 * What a quad plug-in gives the host: an id and title from init, design, project and user data as
 * raw bytes, drawing on a canvas, and host events.
 */
namespace dalnetix
{
    using System.Windows.Controls;

    public interface IQuadContent
    {
        int _id { get; }

        string _title { get; }

        void init(int _id, string _title);

        void onDesignData(byte[] _data);

        void onProjectData(byte[] _data);

        void onUserDefData(byte[] _data);

        void run(Canvas _canvas);

        void show(int _pos);

        void clear();

        void onBroadcast(string _msg, string _value);

        void onAbortAction();

        void onHaltPlugin();

        void onSetConfigState(bool _state);
    }
}
