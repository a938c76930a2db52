#!/bin/sh
# Stand-in for the firmware update program that CallTpmBat.ini names as File1 (after a passing check).
echo "update1.sh started"
