/*
 * Role of a networker: NONE (0), ACCEPTER (1) or CONNECTOR (2).
 */
namespace ValtaNix.NNET {
    public enum NetworkerType{
        NONE = 0,
        ACCEPTER,
        CONNECTOR
    }
}
