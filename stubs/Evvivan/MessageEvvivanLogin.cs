// Stand-in for the online game portal's client library: the login message of type "evvivan". The
// base constructor sends it at once, so the profile is taken from the portal before that.
public class MessageEvvivanLogin : Message
{
    public EvvivanProfile profile = Evvivan.instance.profile;

    public MessageEvvivanLogin(EvvivanProfile profile) : base("evvivan")
    {
        this.profile = profile;
    }
}
