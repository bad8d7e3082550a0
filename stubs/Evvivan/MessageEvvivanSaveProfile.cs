// Stand-in for the online game portal's client library: the message of type "evvivan" that asks for
// values to be saved into the profile. The base constructor sends it at once, so the profile is taken
// from the portal before that.
public class MessageEvvivanSaveProfile : Message
{
    public EvvivanProfile profile = Evvivan.instance.profile;

    public MessageEvvivanSaveProfile(EvvivanProfile profile) : base("evvivan")
    {
        this.profile = profile;
    }
}
