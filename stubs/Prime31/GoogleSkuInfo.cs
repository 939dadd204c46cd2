// Stand-in for Prime31's GoogleSkuInfo: a product's store listing; the files read none of it.
public class GoogleSkuInfo
{
}
