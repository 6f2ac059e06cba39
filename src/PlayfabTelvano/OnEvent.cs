namespace PlayfabTelvano
{
    public delegate void OnEvent();
}
