/*
 * Holds one administrator account record as plain get/set properties over private fields, with no
 * checks between them. Unlike the other entities it is marked [Serializable] rather than being a
 * protobuf contract, so runtime serializers that honour that attribute copy the private fields,
 * not the properties, and renaming a field changes the serialized shape.
 */
using System;

namespace Components.Entities
{
    [Serializable]
    public class AdminUser
    {
        private int user_id;
        public int User_id
        {
            get { return user_id; }
            set { user_id = value; }
        }
        private string username;
        public string Username
        {
            get { return username; }
            set { username = value; }
        }
        private string userpwd;
        public string Userpwd
        {
            get { return userpwd; }
            set { userpwd = value; }
        }
        private DateTime regtime;
        public DateTime Regtime
        {
            get { return regtime; }
            set { regtime = value; }
        }
        private string loginip;
        public string Loginip
        {
            get { return loginip; }
            set { loginip = value; }
        }
        private DateTime lastlogintime;
        public DateTime Lastlogintime
        {
            get { return lastlogintime; }
            set { lastlogintime = value; }
        }
    }
}
